// Stand-in for UnityEngine.Animator: no animation plays. It keeps the bool parameters it is given,
// by name or by hash (an unknown bool reads false).
// The bools are kept in lists so that Instantiate copies them, as a clone keeps its controller's
// parameters. HasBool is a stand-in extra: SceneInput.ScreenText hides what sits under a closed
// "Open".
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        List<int> boolIds = new List<int>();
        List<bool> boolValues = new List<bool>();

        // FNV-1a: the same name gives the same id in every run.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name ?? "") hash = (hash ^ c) * 16777619;
                return (int)hash;
            }
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }

        public void SetBool(int id, bool value)
        {
            int i = boolIds.IndexOf(id);
            if (i >= 0) { boolValues[i] = value; return; }
            boolIds.Add(id);
            boolValues.Add(value);
        }

        public bool GetBool(string name) { return GetBool(StringToHash(name)); }

        public bool GetBool(int id)
        {
            int i = boolIds.IndexOf(id);
            return i >= 0 && boolValues[i];
        }

        public bool HasBool(string name) { return boolIds.Contains(StringToHash(name)); }
    }
}
