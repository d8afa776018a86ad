/// <summary>
/// A loader of asset bundles that reports its progress through AbLoaderProgress.
/// </summary>
public interface IAbLoader
{
}
