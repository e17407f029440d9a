/*
 * Base view that announces itself for mediation when it starts. Mediate hands a view to this
 * object's own mediate listeners. If there are none, it passes the view up to the nearest ancestor
 * component implementing IMediatableView. Destroying the object raises cleanUp.
 */
using System;
using UnityEngine;

namespace Alsanor.Strange.Mediators
{
    public class MediatableView : MonoBehaviour, IMediatableView
    {
        public event Action<IMediatableView> mediate;

        public event Action cleanUp;

        public string viewId { get; set; }

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
            this.Mediate(this);
        }

        public virtual void Init()
        {
        }

        public virtual void Mediate(IMediatableView v)
        {
            if (mediate != null)
            {
                var view = (IMediatableView) this;
                // A view with listeners does not pass itself to them; it only relays views from
                // below it.
                if (v != view) mediate(v);
            }
            else // send up the chain to find listeners
            {
                var parent = FindMediatableParent();
                if (parent != null) parent.Mediate(v);
            }
        }

        private IMediatableView FindMediatableParent()
        {
            var mediatableType = typeof(IMediatableView);
            var t = transform.parent;
            IMediatableView mediatableView = null;
            // Walks the ancestors from the direct parent upward and returns null at the root.
            while (t != null)
            {
                mediatableView = (IMediatableView) t.GetComponent(mediatableType);
                if (mediatableView != null) break;
                t = t.transform.parent;
            }
            return mediatableView;
        }

        public virtual void Remove()
        {
            try {
                if (gameObject!=null) {
                    GameObject.Destroy(gameObject);
                }
                else {
                    OnDestroy();
                }
            } catch(Exception e) {
                UnityEngine.Debug.Log(e.Message);
            }
        }

        protected virtual void OnDestroy()
        {
            // Listeners of cleanUp run whenever this object is destroyed, including through
            // Remove.
            if (cleanUp != null) cleanUp();
        }

        public virtual Type GetViewType()
        {
            return GetType();
        }
    }
}
