/// <summary>
/// Bind indices of the textbook library panel.
/// </summary>
public static class SerializeBtype
{
    public const int Btn_Sizer = 0;
    public const int Rect_Pool = 1;
    public const int Img_Book = 2;
    public const int Txt_Subject = 3;
    public const int Txt_Name = 4;
    public const int Txt_Descr = 5;
    public const int SRect_Book = 6;
    public const int Rect_Content = 7;
    public const int Txt_Tip = 8;
    public const int Btn_GoTop = 9;
}
