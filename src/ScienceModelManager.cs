using System;
using UnityEngine;
using UnityEngine.UI;

namespace KnowledgeBase
{
    /// <summary>
    /// 科学测量管理: runs the measuring game's stages (eScienceObjSlotTyoe order). In the book and
    /// phonograph stages copies of the dragged piece fill the slot points one by one; on the
    /// blackboard pieces are laid along its width or height. Everything per stage is indexed by
    /// the stage.
    /// </summary>
    public class ScienceModelManager : MonoBehaviour
    {
        /// <summary>
        /// The stage being played.
        /// </summary>
        public eScienceObjSlotTyoe m_eScienceObjSlotTyoe;
        /// <summary>
        /// The hint messages; hidden while a finished row is shown.
        /// </summary>
        public CanvasGroup chickUIMsg_CanvasGroup;
        /// <summary>
        /// 0: a piece snapped into place; 2: the phonograph stage's music.
        /// </summary>
        public AudioSource[] m_audioSource;
        /// <summary>
        /// Per stage: the objects shown while it is played.
        /// </summary>
        public GameObject[] m_Stages;
        /// <summary>
        /// Per stage: the slot; its child named after a piece holds, in order, the points where
        /// that piece's copies go.
        /// </summary>
        public Transform[] m_Slots;
        /// <summary>
        /// Per stage: the count marks along the row.
        /// </summary>
        public GameObject[] m_IndexObjects;
        /// <summary>
        /// The pieces laid along the blackboard, found by name.
        /// </summary>
        public GameObject[] m_Models;
        /// <summary>
        /// Holds the pieces placed in the current stage.
        /// </summary>
        public Transform m_ModelParent;
        /// <summary>
        /// Images that take clicks during a stage.
        /// </summary>
        public Image[] m_RayImages;

        private GameObject m_CopySource;

        private int Stage
        {
            get { return (int)m_eScienceObjSlotTyoe; }
        }

        /// <summary>
        /// Sets the piece whose copies CreateCopyModel places and whose slot points measure the
        /// length.
        /// </summary>
        public void Init(GameObject piece)
        {
            m_CopySource = piece;
        }

        public void AudioDragSuccess()
        {
            m_audioSource[0].Play();
        }

        /// <summary>
        /// How many pieces are placed in the current stage.
        /// </summary>
        public int GetModelNumber()
        {
            return m_ModelParent.childCount;
        }

        /// <summary>
        /// Whether every slot point of the current piece holds a copy.
        /// </summary>
        public bool IsAttainLenght()
        {
            return GetModelNumber() >= m_Slots[Stage].Find(m_CopySource.name).childCount;
        }

        /// <summary>
        /// Where the index-th copy of the named piece goes.
        /// </summary>
        public Vector3 GetSlotVector(string name, int index)
        {
            return m_Slots[Stage].Find(name).GetChild(index).position;
        }

        /// <summary>
        /// Where the next piece laid along the row goes; past the row's end, its last point.
        /// </summary>
        public Vector3 GetPos(string name)
        {
            Transform row = m_Slots[Stage].Find(name);
            return row.GetChild(Mathf.Min(GetModelNumber(), row.childCount - 1)).position;
        }

        /// <summary>
        /// Places the named piece on the blackboard row.
        /// </summary>
        public void CreateModel(string name, Vector3 pos, Quaternion rot)
        {
            GameObject model = Instantiate(Array.Find(m_Models, m => m.name == name), pos, rot, m_ModelParent);
            model.name = name;
        }

        /// <summary>
        /// Places a copy of the piece given to Init; the copy can neither be dragged nor touch the
        /// slots.
        /// </summary>
        public void CreateCopyModel(string name, Vector3 pos, Quaternion rot)
        {
            GameObject copy = Instantiate(m_CopySource, pos, rot, m_ModelParent);
            copy.name = name;
            foreach (CommonModelDrag drag in copy.GetComponentsInChildren<CommonModelDrag>(true))
            {
                DestroyImmediate(drag);
            }
            foreach (Collider collider in copy.GetComponentsInChildren<Collider>(true))
            {
                DestroyImmediate(collider);
            }
            copy.SetActive(true);
        }

        /// <summary>
        /// Removes the piece placed last.
        /// </summary>
        public void DestroyEndChild()
        {
            Transform end = m_ModelParent.GetChild(m_ModelParent.childCount - 1);
            // Taken out at once so the count is right before the object is gone.
            end.SetParent(null);
            Destroy(end.gameObject);
        }

        /// <summary>
        /// Shows the current stage's slot.
        /// </summary>
        public void ShowSlot()
        {
            m_Slots[Stage].gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows the current stage's count marks.
        /// </summary>
        public void ShowIndexGameObject()
        {
            m_IndexObjects[Stage].SetActive(true);
        }

        /// <summary>
        /// Stops the stage's images from taking clicks while its finished row is shown.
        /// </summary>
        public void CloseImageRay()
        {
            SetImageRay(false);
        }

        /// <summary>
        /// Leaves the given stage, clearing its pieces, and starts the one after it; the last stage
        /// has none.
        /// </summary>
        public void Next(eScienceObjSlotTyoe finished, Action onDone)
        {
            int next = (int)finished + 1;
            if (next >= m_Stages.Length)
            {
                return;
            }
            m_Stages[(int)finished].SetActive(false);
            m_Slots[(int)finished].gameObject.SetActive(false);
            m_IndexObjects[(int)finished].SetActive(false);
            for (int i = m_ModelParent.childCount - 1; i >= 0; i--)
            {
                Transform piece = m_ModelParent.GetChild(i);
                piece.SetParent(null);
                Destroy(piece.gameObject);
            }
            m_eScienceObjSlotTyoe = (eScienceObjSlotTyoe)next;
            m_Stages[next].SetActive(true);
            SetImageRay(true);
            if (onDone != null)
            {
                onDone();
            }
        }

        private void SetImageRay(bool on)
        {
            foreach (Image image in m_RayImages)
            {
                image.raycastTarget = on;
            }
        }
    }
}
