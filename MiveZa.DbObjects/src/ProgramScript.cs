using System;
using System.Collections.Generic;

namespace MiveZa.DbObjects
{
    /// <summary>
    /// Represents a data program object model which contains Store procedure and function.
    /// </summary>
    [Serializable]
    public class ProgramScript : DbObject
    {
        /// <summary>
        /// Defaults the return type to "int"; Parameters starts as null.
        /// </summary>
        public ProgramScript()
        {
            ReturnType = "int";
        }

        /// <summary>
        /// definition of the sp.
        /// </summary>
        public string Script
        {
            get;
            set;
        }

        /// <summary>
        /// Name parameter collection;
        /// </summary>
        public List<SpParameter> Parameters
        {
            get;
            set;
        }

        public string ReturnType { get; set; }

    }


}
