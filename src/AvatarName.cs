/*
 * Labels this object with its parent's name, minus any (Clone) suffix, at depth 100.
 */
using UnityEngine;

public class AvatarName : MonoBehaviour {

    private UILabel label;
	
	// Use this for initialization
	void Start () {
	
        label = this.GetComponent<UILabel>();
        label.depth = 100;
   
	}

    public void setName()
    {
       string name = this.transform.parent.name;

        if(name.Contains("(Clone)"))
        {
        name = name.Replace("(Clone)","");

        }

      label.text = name;
    }
	
	// Update is called once per frame
	void Update () {

        string lastName = label.text;
        string name = this.transform.parent.name;

        // Containment is tested because a clone's parent name still contains the stripped text;
        // the label is rewritten only after a rename.
        if(!name.Contains(lastName))
        {
            setName();
        }

	}
}
