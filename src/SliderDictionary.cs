namespace VisualApplicationFramework
{
    /// <summary>
    /// Member names are slider style keys matched by name.
    /// </summary>
    public enum SliderDictionary
    {
        SliderThreeState,
        SliderTwoState,
    }
}
