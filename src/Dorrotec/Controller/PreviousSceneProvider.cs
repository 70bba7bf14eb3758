using System.Collections.Generic;
using UnityEngine;

namespace Dorrotec.Controller
{
    /// <summary>
    /// Keeps a stack of scene names in an object that survives scene loads. Start destroys its own
    /// object if another instance exists.
    /// </summary>
    public class PreviousSceneProvider : MonoBehaviour
    {
        Stack<string> scenes = new Stack<string>();
        /// <summary>
        /// Setting pushes a name. Reading pops and removes the newest one, so two reads return
        /// different names, and an empty stack gives null.
        /// </summary>
        public string PreviousScene
        {
            get
            {
                if (scenes.Count > 0)
                {
                    return scenes.Pop();
                }
                else
                {
                    return null;
                }
            }

            set
            {
                scenes.Push(value);
            }
        }

        void Start()
        {
            foreach (var item in GameObject.FindObjectsOfType<PreviousSceneProvider>())
            {
                if (item != this)
                {
                    Destroy(this.gameObject);
                }
            }
            DontDestroyOnLoad(this.gameObject);
        }
    }
}
