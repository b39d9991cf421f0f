namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are canvas style keys matched by name; the code names none yet.
    /// </summary>
    public enum CanvasDictionary
    {
    }
}
