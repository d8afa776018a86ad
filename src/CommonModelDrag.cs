using System.Collections;
using UnityEngine;

namespace KnowledgeBase
{
    /// <summary>
    /// A 3D model the player picks with the pointer and moves in the camera's view plane; the
    /// subclass handles the release.
    /// </summary>
    public class CommonModelDrag : MonoBehaviour
    {
        /// <summary>
        /// The camera the model is seen and picked through; "ModelCamera" when not set.
        /// </summary>
        public Camera m_ModelCamera;
        /// <summary>
        /// True from the press on the model until the subclass takes the release.
        /// </summary>
        [HideInInspector]
        public bool isAtGameOnMouse;

        private float m_Depth;
        private Vector3 m_Offset;

        protected virtual void Start()
        {
            if (m_ModelCamera == null)
            {
                m_ModelCamera = GameObject.Find("ModelCamera").GetComponent<Camera>();
            }
            // A trigger box and a kinematic body let the model report the slots it touches.
            if (GetComponent<Collider>() == null)
            {
                BoxCollider box = gameObject.AddComponent<BoxCollider>();
                box.isTrigger = true;
            }
            if (GetComponent<Rigidbody>() == null)
            {
                Rigidbody rig = gameObject.AddComponent<Rigidbody>();
                rig.useGravity = false;
                rig.isKinematic = true;
            }
        }

        private void OnEnable()
        {
            StartCoroutine(FollowPointer());
        }

        // A coroutine step runs after Update, so the subclass's Update still sees the release
        // while isAtGameOnMouse is set.
        private IEnumerator FollowPointer()
        {
            while (true)
            {
                yield return null;
                if (Input.GetMouseButtonDown(0))
                {
                    RaycastHit hit;
                    if (Physics.Raycast(m_ModelCamera.ScreenPointToRay(Input.mousePosition), out hit)
                        && hit.collider.transform.IsChildOf(transform))
                    {
                        isAtGameOnMouse = true;
                        m_Depth = m_ModelCamera.WorldToScreenPoint(transform.position).z;
                        m_Offset = transform.position - PointerWorld();
                    }
                }
                if (isAtGameOnMouse && Input.GetMouseButton(0))
                {
                    transform.position = PointerWorld() + m_Offset;
                }
            }
        }

        private Vector3 PointerWorld()
        {
            Vector3 screen = Input.mousePosition;
            screen.z = m_Depth;
            return m_ModelCamera.ScreenToWorldPoint(screen);
        }
    }
}
