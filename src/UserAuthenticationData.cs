/// <summary>
/// The two ID-card photos (Base64 JPEG) taken for real-name authentication.
/// </summary>
public class UserAuthenticationData
{
    public string IDcard01 = string.Empty;
    public string IDcard02 = string.Empty;
}
