// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: a part of a GameObject, with
// passthroughs to its object; a Behaviour can be enabled and disabled (OnEnable/OnDisable run).

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner?.transform; } }

        internal override string GetObjectName() { return owner != null ? owner.name : base.GetObjectName(); }

        internal override void SetObjectName(string value)
        {
            if (owner != null) owner.name = value;
            else base.SetObjectName(value);
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (owner != null && !destroyed) Lifecycle.SyncComponent(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && owner != null && !destroyed && owner.activeInHierarchy; }
        }
    }
}
