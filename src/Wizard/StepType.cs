/*
 * Step traits are distinct bit values that combine with OR, so IsFirst | IsEdit equals 17.
 */
using System;

namespace VisualApplicationFramework.Wizard
{
    [Flags]
    public enum StepType
    {
        None = 0,
        IsFirst = 1,
        IsLast = 2,
        IsSelect = 4,
        IsSaveAndContinue = 8,
        IsEdit = 16,
        IsSelectAndSave = 32,
    }
}
