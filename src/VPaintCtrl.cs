/*
 * Lets the user draw with the mouse onto a RenderTexture shown by the attached RawImage, stamping
 * a textured quad with GL at interpolated points along each drag. Init must run first, because
 * SetPainting creates the materials, the undo list and the canvas sized from the RectTransform.
 * Before each stroke the canvas is copied into rtCache_, which is capped at ctrlzSize_ entries. Z
 * restores the latest copy and D clears the canvas. Eraser mode stamps bgColor at eraserScale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VPaintCtrl : MonoBehaviour
{
	public Texture brushTexture;	// 笔刷
	public Color mColor = Color.black;	//笔画颜色
	public Color bgColor = Color.white;	//背景颜色

	/// <summary>
	/// Fraction of the brush texture's pixel size used as the quad side. Example: a 64 px brush at
	/// 0.1 gives a 6.4 px quad centred on the point.
	/// </summary>
	public float brushScale = 0.1f;		//笔画间隔
	public float eraserScale = 0.5f;	//橡皮间隔
	public bool isEraser;				//是否是橡皮
	/// <summary>
	/// Previous point of the stroke. Vector3.zero means there is no previous point, so a point
	/// exactly at the origin also restarts the stroke.
	/// </summary>
	Vector3 startPosition = Vector3.zero;	//开始点
	Vector3 endPosition = Vector3.zero;		//结束点

	RenderTexture texRender;	//最后的draw texture
	Material mat;		//笔画
	Material matEraser_; //橡皮
    private RawImage rImage;

    private RectTransform rTransform;

    private Vector2 posOffset;

    private bool beginDraw_;
    private Vector3 beginPos_;
    
    public Shader fxPaint_;
    public Shader fxEraser_;

    /// <summary>
    /// Oldest snapshot first. Each entry is released and destroyed when it is dropped.
    /// </summary>
    public LinkedList<RenderTexture> rtCache_;
    public int ctrlzSize_ = 10;

    private int cnt;
    
    public void Init()
    {
        SetPainting();
    }

    private void Update()
    {
	    if (Input.GetKeyDown(KeyCode.Z))
            CtrlZ();
	    
	    if (Input.GetKeyDown(KeyCode.D))
            Clear(texRender);
	    
	    if (Input.GetMouseButtonDown(0))
	    {
		    beginPos_ = Input.mousePosition;
		    // Screen position of the canvas's lower-left corner, assuming it is centred under the
		    // root. Example: screen width 1920, canvas 800, root scale 1, no offset gives
		    // (1920-800)/2 = 560, so mouse x 600 draws at local x 40.
		    posOffset.Set((Screen.width - rTransform.sizeDelta.x * transform.root.localScale.x) / 2f + transform.position.x - transform.root.position.x,
			    (Screen.height - rTransform.sizeDelta.y * transform.root.localScale.y) / 2f + transform.position.y - transform.root.position.y);
	    }
	    else
	    if (Input.GetMouseButton(0))
	    {
		    if (!beginDraw_)
		    {
			    // The pointer must move more than 2 px (squared distance 4) before a stroke starts
			    // and a snapshot is pushed, so a plain click adds no undo step.
			    if ((beginPos_ - Input.mousePosition).sqrMagnitude > 4f)
			    {
				    beginDraw_ = true;
				    PushPainting();
			    }
			    else
			    {
				    return;
			    }
		    }
		    StartPainting(new Vector3(Input.mousePosition.x - posOffset.x,
			    Input.mousePosition.y - posOffset.y, 0));
	    }

	    if (Input.GetMouseButtonUp(0))
	    {
		    EndPainting();
		    beginDraw_ = false;
	    }
    }

    public void SetPainting()
    {
	    rTransform = GetComponent<RectTransform>();
	    mat = new Material(fxPaint_);
	    matEraser_ = new Material(fxEraser_);
	    
	    rtCache_ = new LinkedList<RenderTexture>();
	    // sizeDelta is truncated to whole pixels and must be positive for the texture.
	    texRender = new RenderTexture((int)rTransform.sizeDelta.x, (int)rTransform.sizeDelta.y,
		    24, RenderTextureFormat.ARGB32);
	    
	    Clear(texRender);

	    rImage = GetComponent<RawImage>();
	    rImage.texture = texRender;

	    rImage.color = Color.white;
    }
    
    public void PushPainting()
    {
	    RenderTexture tmp = new RenderTexture((int)rTransform.sizeDelta.x, (int)rTransform.sizeDelta.y,
		    24, RenderTextureFormat.ARGB32);
	    Graphics.Blit(texRender, tmp);
	    rtCache_.AddLast(new LinkedListNode<RenderTexture>(tmp));

	    // Example: with ctrlzSize_ 10 and 11 entries, dl is 1 and only the oldest snapshot is
	    // freed.
	    var dl = rtCache_.Count - ctrlzSize_;
	    if (dl > 0)
	    {
		    for (int i = 0; i < dl; i++)
		    {
			    LinkedListNode<RenderTexture> node = rtCache_.First;
			    node.Value.Release();
			    Destroy(node.Value);
			    rtCache_.RemoveFirst();
		    }
	    }
    }

    public void CtrlZ()
    {
	    if (rtCache_.Count > 0)
	    {
		    LinkedListNode<RenderTexture> node = rtCache_.Last;
		    RenderTexture tmp = node.Value;
		    // The canvas is cleared before the blit. With no snapshots left, Z just clears it.
		    Clear(texRender);
		    Graphics.Blit(tmp, texRender);
		    tmp.Release();
		    Destroy(tmp);
		    rtCache_.RemoveLast();
	    }
	    else
	    {
		    Clear(texRender);
	    }
    }

    public void ToggleErase(bool toggle)
    {
	    isEraser = toggle;
    }
    
    public void StartPainting(Vector3 pos) //注意这里的坐标是局部坐标,左下角为坐标开始点
    {
	    //获取画布上的坐标
	    endPosition = pos;
	    // The first point of a stroke only records a position and draws nothing.
	    if (startPosition.Equals(Vector3.zero))
	    {
		    startPosition = endPosition;
		    return;
	    }

	    //插值
	    float distance = Vector3.Distance(startPosition, endPosition);
	    if (distance > 1)
	    {
		    // One stamp per whole pixel of distance. Example: a distance of 5.7 gives 5 stamps at
		    // rates 0 to 4/5.7, and the end point is stamped as the start of the next segment. A
		    // segment of 1 px or less draws nothing but still advances startPosition.
		    int count = (int)distance;
		    for (int i = 0; i < count; i++)
		    {
			    float x = endPosition.x - startPosition.x;
			    float y = endPosition.y - startPosition.y;
			    float rate = i / distance;
				if (isEraser)
				{ 
					DrawBrush(texRender, new Vector2(startPosition.x + x * rate, startPosition.y + y * rate), brushTexture, bgColor, eraserScale,matEraser_);
				} else {
					DrawBrush(texRender, new Vector2(startPosition.x + x * rate, startPosition.y + y * rate), brushTexture, mColor, brushScale,mat);
				}
		    }
	    }
	    startPosition = endPosition;
    }

    public void EndPainting()
    {
	    startPosition = Vector3.zero;
    }

	private void DrawBrush(RenderTexture destTexture, Vector2 pos, Texture sourceTexture, Color color, float scale, Material mtrl)
	{
		DrawBrush(destTexture, (int)pos.x, (int)pos.y, sourceTexture, color, scale,mtrl);
	}

	private void DrawBrush(RenderTexture destTexture, int x, int y, Texture sourceTexture, Color color, float scale, Material mtrl)
	{
		DrawBrush(destTexture, new Rect(x, y, sourceTexture.width, sourceTexture.height), sourceTexture, color, scale,mtrl);
	}
    
	private void DrawBrush(RenderTexture destTexture, Rect destRect, Texture sourceTexture, Color color, float scale, Material mtrl) {
        
        // destRect.xMin and yMin hold the stamp point, so the quad spans scale times the brush
        // size centred on it.
        float minX = destRect.xMin - destRect.width*scale/2f;
        float maxX = destRect.xMin + destRect.width*scale/2f;
		float minY = destRect.yMin - destRect.height*scale/2f;
        float maxY = destRect.yMin + destRect.height*scale/2f;
        
        Graphics.SetRenderTarget(destTexture);
		GL.PushMatrix();
		GL.LoadOrtho();

		mtrl.SetTexture("_MainTex", sourceTexture);
		mtrl.SetColor("_Color", color);
		mtrl.SetPass(0);

		GL.Begin(GL.QUADS);
		// Pixel positions become the 0 to 1 range of GL.LoadOrtho by dividing by the canvas size
		// and the root scale.
		GL.TexCoord2(0, 0); GL.Vertex3(minX / (int)rTransform.sizeDelta.x / transform.root.localScale.x, minY / (int)rTransform.sizeDelta.y / transform.root.localScale.y, 0);
		GL.TexCoord2(1, 0); GL.Vertex3(maxX / (int)rTransform.sizeDelta.x / transform.root.localScale.x, minY / (int)rTransform.sizeDelta.y / transform.root.localScale.y, 0);
		GL.TexCoord2(1, 1); GL.Vertex3(maxX / (int)rTransform.sizeDelta.x / transform.root.localScale.x, maxY / (int)rTransform.sizeDelta.y / transform.root.localScale.y, 0);
		GL.TexCoord2(0, 1); GL.Vertex3(minX / (int)rTransform.sizeDelta.x / transform.root.localScale.x, maxY / (int)rTransform.sizeDelta.y / transform.root.localScale.y, 0);
		GL.End();
        GL.PopMatrix();
    }

	//清理背景
	private void Clear(RenderTexture destTexture)
	{
		Graphics.SetRenderTarget(destTexture);
		GL.PushMatrix();
        // Clears both colour and depth, filling the canvas with bgColor.
        GL.Clear(true, true, bgColor);
        GL.PopMatrix();
    }

	/// <summary>
	/// Clears the canvas and frees every undo snapshot.
	/// </summary>
	public void ClearAll()
	{
		Clear(texRender);
		if (rtCache_ != null)
		{
			foreach (RenderTexture rt in rtCache_)
			{
				rt.Release();
				Object.Destroy(rt);
			}
			rtCache_.Clear();
		}
	}
}
