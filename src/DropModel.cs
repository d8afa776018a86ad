/*
 * Handles a dragged model piece that places copies into slots managed by a ScienceModelManager.
 * OnTriggerStay and OnTriggerExit set isAdsorb while the piece overlaps a slot collider. On mouse
 * release, Update sends book and phonograph types down the A path, which places copies at indexed
 * slots until the manager reports full. Every other type takes the B path, which places blackboard
 * models up to 16 wide or 11 high. The auto button runs the A path from a coroutine instead of a
 * drag. Start records initPos, so it must run before any release is handled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using KnowledgeBase;
using UnityEngine.UI;
/// <summary>
/// 公共模型拖拽
/// </summary>
public class DropModel : CommonModelDrag
{
    /// <summary>
    /// 吸附
    /// </summary>
    public bool isAdsorb;


    /// <summary>
    /// Slot index passed to GetSlotVector; it is incremented after each A-path snap and reset to 0
    /// by CompletionStatus.
    /// </summary>
    int Count;
    /// <summary>
    /// 科学组件管理
    /// </summary>
    public ScienceModelManager scienceModelManager;

    public GameObject img_Table;

    /// <summary>
    /// The piece is always put back here on release, so the dragged object itself never stays in a
    /// slot; only the manager's copies do.
    /// </summary>
    Vector3 initPos;


    public Button AutoButton;

    public Transform m_TransSlot;

    public Button m_Next;
    protected override void Start()
    {
        base.Start();

        // Next hides itself and the table image; CompletionStatusScience shows both again.
        if (m_Next!=null)
        {
            //下一张
            m_Next.onClick.AddListener(() =>
            {
                m_Next.gameObject.SetActive(false);
                img_Table.SetActive(false);
            });
        }

        initPos = this.gameObject.transform.localPosition;

        // Indexes the manager's audio array, so the phonograph type needs at least three audio
        // sources.
        if (scienceModelManager.m_eScienceObjSlotTyoe == eScienceObjSlotTyoe.ePerformancesephphonograph)
        {
            scienceModelManager.m_audioSource[2].Play();
        }

        if (AutoButton!=null)
        {
            AutoButton.onClick.AddListener(()=>{

                scienceModelManager.ShowIndexGameObject();
                // The coroutine is started only while this object is active in the hierarchy,
                // because Unity cannot start a coroutine on an inactive object.
                if (this.gameObject.activeInHierarchy)
                {

                   AutoButton.gameObject.SetActive(false);
                   StartCoroutine(AutoGeneratrObject());
                }
            });
        }
    }

    /// <summary>
    /// 生成啦啦队的物体
    /// </summary>
    /// <returns></returns>
    IEnumerator AutoGeneratrObject()
    {
        // Each pass tweens toward the slot's x over 0.1 s and snaps back to initPos on completion.
        // It forces isAdsorb so a copy is placed without trigger contact, then waits 0.3 s. Being
        // a do-while, it places at least one copy even if the manager is already full.
        do
        {
           transform.DOMoveX(m_TransSlot.position.x,0.1f).OnComplete(()=>{

                this.gameObject.transform.localPosition = initPos;
           });
           isAdsorb =true;
           AScienceModelMethod();
           yield return new WaitForSeconds(0.3f);
        }while(!scienceModelManager.IsAttainLenght());
        isAdsorb =true;

    }
    void Update()
    {
        // Clearing the inherited isAtGameOnMouse flag makes each drag produce only one placement
        // attempt.
        if (Input.GetMouseButtonUp(0))
        {
            if (isAtGameOnMouse)
            {
                isAtGameOnMouse = false;
                if (scienceModelManager != null && (scienceModelManager.m_eScienceObjSlotTyoe == eScienceObjSlotTyoe.eBook || scienceModelManager.m_eScienceObjSlotTyoe == eScienceObjSlotTyoe.ePerformancesephphonograph))
                {
                    AScienceModelMethod();
                }
                else
                {
                    
                    BScienceModelMethod();
                }
                
            }
        }

        //科学甲
        if (scienceModelManager.m_eScienceObjSlotTyoe == eScienceObjSlotTyoe.eBlackBoardHeight)
        {
            this.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
        }
        else if(scienceModelManager.m_eScienceObjSlotTyoe == eScienceObjSlotTyoe.eBlackBoard)
        {
            this.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
    }
    /// <summary>
    /// 科学B型的吸附逻辑
    /// </summary>
    public void BScienceModelMethod()
    {
         //初始化
        this.gameObject.transform.localPosition = initPos;
        
        Vector3 vector=scienceModelManager.GetPos(this.gameObject.name);
        if (isAdsorb)
        {
           if (scienceModelManager.m_eScienceObjSlotTyoe ==eScienceObjSlotTyoe.eBlackBoard)
           {
              
              scienceModelManager.CreateModel(this.gameObject.name,vector,Quaternion.Euler(new Vector3(0, 0, 0)));
              // The count is read after CreateModel, so a 17th model exceeds 16: the piece resets,
              // DestroyEndChild is called and no sound plays. Exactly 16 plays the success sound
              // and completes; fewer than 16 only plays the sound.
              if (scienceModelManager.GetModelNumber()>16)
              {
                  this.gameObject.transform.localPosition = initPos;
                  scienceModelManager.DestroyEndChild();
                  return;
              }
              else if(scienceModelManager.GetModelNumber() == 16)
              {
                 
                 scienceModelManager.AudioDragSuccess();
                //这里是到达允许长度时不吸附，长度最大为16
                 CompletionStatusScience();
                 return;
              }
              //吸附完成只有一个物体之前每次吸附都会发声

               scienceModelManager.AudioDragSuccess();
               
              
           }
           else if(scienceModelManager.m_eScienceObjSlotTyoe == eScienceObjSlotTyoe.eBlackBoardHeight)
           {
              scienceModelManager.CreateModel(this.gameObject.name,vector,Quaternion.Euler(new Vector3(0, 0, 90)));
              // Same rule as the width board with a limit of 11: a 12th model is removed, and the
              // 11th completes the board.
              if (scienceModelManager.GetModelNumber()>11)
              {
                //这里是到达允许长度时不吸附,长度最大为11
                scienceModelManager.DestroyEndChild();
                return;
              }
              else if(scienceModelManager.GetModelNumber() == 11)
              {
                
                scienceModelManager.AudioDragSuccess();
                //这里是到达允许长度时不吸附，长度最大为11
                CompletionStatusScience();
                 return;
              }

              scienceModelManager.AudioDragSuccess();
             
           }


           
        }
    }
    //科学到达最大长度
    public void CompletionStatusScience()
    {
        VLog.LogError("到达了长度");
        //这里是到达允许长度时不吸附，长度最大为16
        isAdsorb =false;
        
        //设置旋转90
        this.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                    
        // Clears isAdsorb so the next release does not place a model until a slot trigger sets it
        // again. Unlike CompletionStatus, it leaves the piece active and Count unchanged.
        if (m_Next != null)
        {
            m_Next.gameObject.SetActive(true);
        }
        img_Table.SetActive(true);
    }
    public void AScienceModelMethod()
    {
        //初始化
        this.gameObject.transform.localPosition = initPos;
        if (scienceModelManager.m_eScienceObjSlotTyoe == eScienceObjSlotTyoe.eBook)
        {
        
            this.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        // The slot vector is computed from the name and Count before the isAdsorb check, so it
        // uses the current index.
        Vector3 vector=scienceModelManager.GetSlotVector(this.gameObject.name,Count);
        if (isAdsorb)
        {
           // Phonograph copies get a (90, 90, 0) rotation and book copies none. Any other type
           // creates no copy here but still advances Count.
           scienceModelManager.Init(this.gameObject);
           scienceModelManager.AudioDragSuccess();
           VLog.LogError("吸附");

           if(scienceModelManager.m_eScienceObjSlotTyoe ==  eScienceObjSlotTyoe.ePerformancesephphonograph)
           {
              
              scienceModelManager.CreateCopyModel(this.gameObject.name,vector,Quaternion.Euler(new Vector3(90, 90, 0)));
              
           }
           else if(scienceModelManager.m_eScienceObjSlotTyoe ==  eScienceObjSlotTyoe.eBook)
           {
               
               scienceModelManager.CreateCopyModel(this.gameObject.name,vector,Quaternion.Euler(new Vector3(0, 0, 0)));
           }

           


           Count++;
           //当到达物体生成的最大时
           if (scienceModelManager.IsAttainLenght())
           {
               //物体全部生成显示按钮，让物体可以再进行
               if (AutoButton != null)
               {
                   AutoButton.interactable =true;
                   AutoButton.gameObject.SetActive(false);
               }
               //停止协程
               StopCoroutine(AutoGeneratrObject());
               // Once the manager reports full length, the piece is hidden and the reset sequence
               // starts.
               CompletionStatus();
           }
        }
        else if (!isAdsorb)
        {
            
            this.gameObject.transform.localPosition = initPos;
            VLog.LogError("没有吸附");
        }

    }

        /// <summary>
        /// 拖拽进插槽时判断此插槽是否激活，激活了吸附上激活的物体
        /// </summary>
        /// <param name="other"></param>
        private void OnTriggerStay(Collider other)
        {
            //接近插槽开启吸附
            if (other.gameObject.name.Equals("Slot") || other.gameObject.name.Equals("Book")||other.gameObject.name.Equals("SoltWidth") || other.gameObject.name.Equals("SoltHeight"))
            {

                // Any collider not named as a slot clears the flag, so with several overlaps the
                // last OnTriggerStay call of the physics step decides.
                isAdsorb = true;
                return;

            }
            isAdsorb = false;
        }
        /// <summary>
        /// 离开改变
        /// </summary>
        /// <param name="other"></param>
        private void OnTriggerExit(Collider other)
        {
            //离开插槽取消吸附
            isAdsorb = false;
        }

    /// <summary>
    /// Hides the piece and zeroes the manager's canvas group alpha, then schedules HideModel after
    /// 3 seconds to restore them and advance.
    /// </summary>
    private void CompletionStatus()
    {
        isAdsorb =false;
        //计数重置为0
        Count = 0;
        VLog.LogError("到达了长度");
        //隐藏拖拽物体
        this.gameObject.SetActive(false);
        scienceModelManager.CloseImageRay();
        scienceModelManager.chickUIMsg_CanvasGroup.alpha=0;
        //设置旋转为0
        this.gameObject.transform.localRotation=Quaternion.Euler(new Vector3(0,0,0));
        Invoke(nameof(HideModel),3);
        img_Table.SetActive(true);
    }
    /// <summary>
    /// 隐藏对应的模型
    /// </summary>
    public void HideModel()
    {
         // Restores the alpha and shows AutoButton, then asks the manager for the next stage; its
         // callback hides AutoButton again, and ShowSlot runs afterward.
         if (scienceModelManager.chickUIMsg_CanvasGroup != null)
         {
             scienceModelManager.chickUIMsg_CanvasGroup.alpha=1;
         }
         if(AutoButton!=null)
         {
             AutoButton.gameObject.SetActive(true);

         }
         
         scienceModelManager.Next(scienceModelManager.m_eScienceObjSlotTyoe,() =>
         {
            if (AutoButton!=null)
            {
                AutoButton.gameObject.SetActive(false);
            }
         });


         scienceModelManager.ShowSlot();
    }
}
