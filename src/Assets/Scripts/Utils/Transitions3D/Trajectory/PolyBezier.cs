/*
 * Stores a chain of cubic Bezier segments and evaluates points and tangents along it. Segment i
 * runs from nodes[i] to nodes[i + 1], using handlesB[i] as its outgoing handle and handlesA[i + 1]
 * as its incoming handle, so the three node arrays must stay the same length. RecalculateLength
 * turns segment lengths into cumulative fractions, which GetSegmentAtTimeNew uses to map a global
 * time in [0, 1] to a segment and a local time. The edit methods keep the arrays aligned and
 * refresh those fractions.
 */
using UnityEngine;
using System.Collections;
using System;
namespace GalveTor{
[System.Serializable]
public class PolyBezier : MonoBehaviour {

    public Vector3[] nodes = new Vector3[0];
    /// <summary>
    /// Per-node handles: A is the incoming side (used at a segment's end) and B the outgoing side
    /// (used at a segment's start).
    /// </summary>
    public Vector3[] handlesA = new Vector3[0];
    public Vector3[] handlesB = new Vector3[0];
    /// <summary>
    /// After RecalculateLength this holds cumulative fractions of total length, one per segment,
    /// ending at 1, while _totalLength holds the absolute sum.
    /// </summary>
    public float[] segmentLength = new float[0];
    public float _totalLength;

    public void Init () {
        RecalculateLength ();
    }

    public Vector3 GetPointAtTime (float t) {

        // Times outside [0, 1], or fewer than two nodes, give Vector3.zero instead of a point.
        if (t < 0 || t > 1) return Vector3.zero;
        if (nodes.Length < 2) return Vector3.zero;

        // For example, segment lengths 2 and 6 give fractions [0.25, 1]; t = 0.5 then falls in
        // segment 1 with local t = (0.5 - 0.25) / (1 - 0.25) ≈ 0.333. Segments are chosen by
        // length, but inside a segment t is the plain Bezier parameter.
        int currentSegment = GetSegmentAtTimeNew (ref t);

        if (t == 0)
            return nodes[currentSegment];

        return CalculatePosition (t, nodes[currentSegment], handlesB[currentSegment], handlesA[currentSegment + 1], nodes[currentSegment + 1]);

    }

    /// <summary>
    /// Splits time evenly by segment count and ignores length. For example, 3 nodes and t = 0.75
    /// give segment 1 with local t 0.5, while t = 1 gives segment 2 with local t 0.
    /// </summary>
    public int GetSegmentAtTime (ref float t) {

        int maxSegment = nodes.Length - 1;

        float value = t * maxSegment;

        int currentSegment = (int)value;
        value -= currentSegment;

        t = value;
        return currentSegment;

    }

    public int GetSegmentAtTimeNew (ref float t) {

        // Builds the fractions lazily when they have not been computed yet.
        if (segmentLength.Length == 0) {
            RecalculateLength ();
        }

        int currentSegment = 0;
        float prevNormalized = 0f;
        float nextNormalized = segmentLength[0];

        // Scans every segment and keeps the last boundary that t exceeds, so t equal to a boundary
        // stays in the earlier segment with local time 1.
        for (int i = 0; i < segmentLength.Length; i++) {

            if (t > segmentLength[i]) {
                currentSegment = i + 1;
                prevNormalized = segmentLength[i];
                nextNormalized = segmentLength[i + 1];
            }
        }

        float normArea = (t - prevNormalized) / (nextNormalized - prevNormalized);

        t = normArea;

        return currentSegment;
    }

    /// <summary>
    /// Evaluates the cubic Bezier in Bernstein form: (1-t)^3 p0 + 3(1-t)^2 t p1 + 3(1-t) t^2 p2 +
    /// t^3 p3.
    /// </summary>
    Vector3 CalculatePosition (float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3) {

        float u = 1 - t;
        float tt = t * t;
        float uu = u * u;
        float uuu = uu * u;
        float ttt = tt * t;

        Vector3 p = uuu * p0; //first term
        p += 3 * uu * t * p1; //second term
        p += 3 * u * tt * p2; //third term
        p += ttt * p3; //fourth term

        return p;
    }

    public float RecalculateLength () {

        int nSegments = nodes.Length - 1;

        float total = 0f;
        segmentLength = new float[nSegments];

        // The first pass stores absolute lengths and sums them; the second overwrites each with
        // the running total divided by that sum, for example lengths 2 and 6 become 0.25 and 1.
        for (int i = 0; i < nSegments; i++) {
            segmentLength[i] = GetSegmentLength (i);
            total += segmentLength[i];
        }

        _totalLength = total;

        total = 0f;
        for (int i = 0; i < nSegments; i++) {
            total += segmentLength[i];
            segmentLength[i] = total / _totalLength;
        }

        return _totalLength;
    }

    private float GetSegmentLength (int seg) {

        // Approximates arc length by summing chords between curve samples 0.02 apart in t, about
        // 50 chords per segment.
        float prev = 0f;

        float d = 0.02f;
        float result =  0f;

        Vector3 point2,point1;

        for (float i = d; i <= 1f; i += d) {

            point2 = CalculatePosition (i, nodes[seg], handlesB[seg], handlesA[seg + 1], nodes[seg + 1]);
            point1 = CalculatePosition (prev, nodes[seg], handlesB[seg], handlesA[seg + 1], nodes[seg + 1]);

            result += (point2 - point1).magnitude;
            prev = i;
        }
        return result;
    }

    public Vector3 GetTangentAtTime (float t) {

        if (t < 0 || t > 1) return Vector3.zero;
        if (nodes.Length < 2) return Vector3.zero;

        int currentSeg = GetSegmentAtTimeNew (ref t);

        // At a segment boundary, returns the handle direction directly; for the last node that is
        // node minus its incoming handle.
        if (t == 0) {
            if (currentSeg == nodes.Length - 1)
                return nodes[currentSeg] - handlesA[currentSeg];

            return handlesB[currentSeg] - nodes[currentSeg];
        }

        return CalculateTangent (t, nodes[currentSeg], handlesB[currentSeg], handlesA[currentSeg + 1], nodes[currentSeg + 1]);

    }

    /// <summary>
    /// Returns the derivative of the cubic: 3(1-t)^2 (h0-p0) + 6(1-t) t (h1-h0) + 3t^2 (p1-h1),
    /// which the three paired terms below expand.
    /// </summary>
    Vector3 CalculateTangent (float t, Vector3 p0, Vector3 h0, Vector3 h1, Vector3 p1) {

        float oneMinus = 1f - t;

        float first = oneMinus * 6f * t;
        oneMinus = oneMinus * oneMinus * 3f;
        float second = t * t * 3f;

        return (-oneMinus * p0 + oneMinus * h0 - first * h0 - second * h1 + first * h1 + second * p1);
    }

    /// <summary>
    /// Each row is [start node, end node, start outgoing handle, end incoming handle], an order
    /// that differs from CalculatePosition's arguments; returns null for fewer than two nodes.
    /// </summary>
    public Vector3[,] GetBezierInHandlesFormat () {

        int nSeg = GetNumberOfSegment ();

        if (nSeg == 0) return null;

        Vector3[,] bezierCurves = new Vector3[(nSeg), 4];

        for (int i = 0; i < nSeg; i++) {
            bezierCurves[i, 0] = nodes[i];
            bezierCurves[i, 1] = nodes[i + 1];
            bezierCurves[i, 2] = handlesB[i];
            bezierCurves[i, 3] = handlesA[i + 1];
        }

        return bezierCurves;
    }


    #region CUSTOM_LINE_EDIT

    public void DeleteAllNodes () {
        nodes = new Vector3[0];
        handlesA = new Vector3[0];
        handlesB = new Vector3[0];
    }

    public void DeleteNode (int i) {
        if (i < 0 || i >= nodes.Length) {
            Debug.LogError ("You are  trying to DELETE a node which does not exist. Max node index : " + (nodes.Length - 1) + " . Index wanted : " + i);
        }

        // Removes the same index from all three arrays so they stay aligned; the fractions are
        // refreshed only if nodes remain.
        var nodesArray = new ArrayList (nodes);
        var handlesAArray = new ArrayList (handlesA);
        var handlesBArray = new ArrayList (handlesB);

        nodesArray.RemoveAt (i);
        handlesAArray.RemoveAt (i);
        handlesBArray.RemoveAt (i);

        nodes = (Vector3[]) nodesArray.ToArray (typeof (Vector3));
        handlesA = (Vector3[]) handlesAArray.ToArray (typeof (Vector3));
        handlesB = (Vector3[]) handlesBArray.ToArray (typeof (Vector3));

        if (nodes.Length > 0)
            RecalculateLength ();
    }

    public void InsertNode (int i, Vector3 p, Vector3 h1, Vector3 h2) {
        if (i < 0 || i > nodes.Length) {
            Debug.LogError ("You are  trying to delete a node which does not exist. Max node index (with added  node) : " + (nodes.Length) + " . Index wanted : " + i);
        }

        // h1 becomes the new node's incoming handle and h2 its outgoing handle; appending at index
        // nodes.Length adds to the end.
        var nodesArray = new ArrayList (nodes);
        var handlesAArray = new ArrayList (handlesA);
        var handlesBArray = new ArrayList (handlesB);

        if (i == nodes.Length) {
            nodesArray.Add (p);
            handlesAArray.Add (h1);
            handlesBArray.Add (h2);
        } else {
            nodesArray.Insert (i, p);
            handlesAArray.Insert (i, h1);
            handlesBArray.Insert (i, h2);
        }

        nodes = (Vector3[]) nodesArray.ToArray (typeof (Vector3));
        handlesA = (Vector3[]) handlesAArray.ToArray (typeof (Vector3));
        handlesB = (Vector3[]) handlesBArray.ToArray (typeof (Vector3));

        RecalculateLength ();

    }

    public void MoveNode (Vector3 p, int i) {
        if (i < 0 || i >= nodes.Length) {
            Debug.LogError ("You are  trying to MOVE a node which does not exist. Max node index : " + (nodes.Length - 1) + " . Index wanted : " + i);
        }

        // Both handles move by the same delta as the node, so the curve shape around it moves with
        // it rather than bending.
        Vector3 dif = p - nodes[i];

        handlesA[i] += dif;
        handlesB[i] += dif;
        nodes[i] = p;

        RecalculateLength ();

    }

    public void MoveHandle (Vector3 p, int i, bool handleA) {
        if (i < 0 || i >= nodes.Length) {
            Debug.LogError ("You are  trying to MOVE an handle which does not exist. Max node index : " + (nodes.Length - 1) + " . Index wanted : " + i);
        }

        // Sets the handle to an absolute position, unlike MoveNode, which shifts by an offset.
        if (handleA) {
            handlesA[i] = p;
        } else {
            handlesB[i] = p;
        }

        RecalculateLength ();
    }

    public int GetNumberOfSegment () {
        int nbSeg = nodes.Length - 1;

        if (nbSeg < 0)
            nbSeg = 0;

        return nbSeg;
    }
    #endregion
}
}
