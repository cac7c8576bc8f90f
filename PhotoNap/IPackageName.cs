/*
 * Gives shared code the app's package name through one read-only property.
 */
namespace PhotoNap
{
    public interface IPackageName
    {
        string PackageName { get; }
    }
}
