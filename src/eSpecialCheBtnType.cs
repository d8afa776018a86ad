/// <summary>
/// The special chemistry lesson's step buttons; lesson JSON gives each as a number (button_id).
/// </summary>
public enum eSpecialCheBtnType
{
}
