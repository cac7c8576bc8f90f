namespace PhotoNap
{
    /// <summary>
    /// What the shared pages ask of the platform: navigation and setting the wallpaper.
    /// </summary>
    public interface IPhotoNap
    {
        void listPage(string name);
        void viewpage(string url);
        void schemapage();
        bool SetPNPAsync(string url);
    }
}
