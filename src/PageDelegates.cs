using Common.Enum;
using Common.Model;
using Common.Model.Filter;
using System;

namespace VisualApplicationFramework
{
    /// <summary>
    /// Permission checks that the host gives to a page; each receives the concrete page type.
    /// </summary>
    public delegate bool CanSave(Type pageType);
    public delegate bool CanAdd(Type pageType);
    public delegate bool CanDelete(Type pageType);
    /// <summary>
    /// Returns the model the page is editing, for autosave.
    /// </summary>
    public delegate T GetCurrModel<T>() where T : Models;
    /// <summary>
    /// Host calls behind the assign-to-server button of PageAncestralNavigator.
    /// </summary>
    public delegate ServerSlaveModel[] GetServerSlaves(ServerSlaveFilter filter);
    public delegate bool AssignServerSlave(EntityType entityType, long[] selected, long[] idServers);
    public delegate long[] GetSelectedElements();
}
