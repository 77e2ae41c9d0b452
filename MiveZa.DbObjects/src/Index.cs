using System;

namespace MiveZa.DbObjects
{
    /// <summary>
    /// Represents a database index in model.
    /// </summary>
    [Serializable]
    public class Index : DbObject
    {
    }
}
