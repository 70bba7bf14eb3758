/*
 * Each left mouse release casts a ray from the main camera through the pointer, reaching at most
 * 100 units. When the first collider hit is this object's own, the on state flips and the matching
 * event fires. Since the state starts on, the first hit raises OnToggleOff. Every instance casts
 * its own ray.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Dorrotec.Control
{
    public class Interactible3D : MonoBehaviour
    {
        public UnityEvent OnToggleOn;
        public UnityEvent OnToggleOff;
        Collider _collider;
        /// <summary>
        /// Starts true, so the first toggle is to off.
        /// </summary>
        bool on = true;

        // Use this for initialization
        void Start()
        {
            _collider = GetComponent<Collider>();
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButtonUp(0))
            {
                OnButtonDownHandler();
            }
        }

        public void OnButtonDownHandler()
        {
            Debug.Log("Interactible3D::OnButtonDown " + name);
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 100))
            {
                if (hit.collider == _collider)
                {
                    OnButtonDown();
                }
            }
        }

        protected void OnButtonDown()
        {
            on = !on;
            if (on)
            {
                OnToggleOn.Invoke();
            }
            else
            {
                OnToggleOff.Invoke();
            }
        }
    }
}
