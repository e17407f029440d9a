/*
 * Keeps the active boost type and the board indices selected for it. Activation, input and
 * acceptance are forwarded to the BoostInfo stored for that type in the info dictionary. Every
 * selection change and Reset is announced through onSelectionChange. The info dictionary must be
 * set before anything reads currentInfo, and PostReset sets it to null again.
 */
using System;
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class Boost : IBoost
    {
        private readonly IList<int> _selectedIndices = new List<int>();
        private BoostType _currentType = BoostType.None;

        public Boost()
        {
        }

        public event Action onSelectionChange;

        /// <summary>
        /// Only currentInfo reads this map, looking it up by the current type.
        /// </summary>
        public IDictionary<BoostType, BoostInfo> info { private get; set; }

        public IEnumerator<int> selectedIndices
        {
            get { return _selectedIndices.GetEnumerator(); }
        }

        public Entity item { get; set; }

        public BoostType type
        {
            get { return _currentType; }
        }


        [PostConstruct]
        public void PostReset()
        {
            _currentType = BoostType.None;
            _selectedIndices.Clear();
            info = null;
        }

        /// <summary>
        /// The type is stored before Reset, so the cleared selection and the dispatched activation
        /// both belong to the new boost.
        /// </summary>
        public void Activate(BoostType type)
        {
            _currentType = type;
            Reset();

            currentInfo.handleActivation.Dispatch();
        }

        public void HandleInput(int index)
        {
            currentInfo.handleInput.Dispatch(index);
        }

        public void AddInput(int index)
        {
            _selectedIndices.Add(index);
            onSelectionChange();
        }

        /// <summary>
        /// List.Remove drops only the first matching entry, and AddInput does not block duplicates.
        /// </summary>
        public void RemoveInput(int index)
        {
            _selectedIndices.Remove(index);
            onSelectionChange();
        }

        public void AcceptAction()
        {
            currentInfo.acceptAction.Dispatch();
        }

        /// <summary>
        /// Returns -1 past the end; with two indices selected, GetSelectionAt(2) gives -1.
        /// </summary>
        public int GetSelectionAt(int index)
        {
            if (_selectedIndices.Count > index)
            {
                return _selectedIndices[index];
            }
            return -1;
        }

        public bool IsSelected(int index)
        {
            return _selectedIndices.Contains(index);
        }

        /// <summary>
        /// With requiredSelections of 2, this is true once two or more indices are selected.
        /// </summary>
        public bool isInputComplete
        {
            get { return _selectedIndices.Count >= currentInfo.requiredSelections; }
        }

        public void Reset()
        {
            _selectedIndices.Clear();
            onSelectionChange();
        }

        public BoostInfo currentInfo
        {
            get { return info[_currentType]; }
        }

        public ColorId currentColor { get; set; }
    }
}
