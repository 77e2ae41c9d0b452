/*
 * Models a stored procedure parameter and builds one from an ADO.NET DbParameter, either through
 * the SpParameter constructor or the generic SpParameterConvertor. Both paths copy the same four
 * values: name, size, nullability and direction.
 */
using System;
using System.Data;
using System.Data.Common;

namespace MiveZa.DbObjects
{
    /// <summary>
    /// SP parameter.
    /// </summary>
    [Serializable]
    public class SpParameter
    {
        public SpParameter()
        {
        }

        /// <summary>
        /// DataType, Precision and Scale keep their defaults (null, 0, 0) because the DbParameter's
        /// values for them are not read; a null dbParm throws when its name is read.
        /// </summary>
        public SpParameter(DbParameter dbParm)
        {
            Name = dbParm.ParameterName;

            Size = dbParm.Size;
            Nullable = dbParm.IsNullable;
            Direction = dbParm.Direction;
        }

        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 字段数据类型。
        /// </summary>
        public string DataType
        {
            get;
            set;
        }

        public ParameterDirection Direction
        {
            get;set;
        }

        public bool Nullable
        {
            get;
            set;
        }
       

        public int Size
        {
            get;set;
        }

        public byte Precision
        {
            get;
            set;
        }

        public byte Scale
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Convert generic DbParameter to managed SpParameter.
    /// </summary>
    public static class SpParameterConvertor<T>
        where T : DbParameter
    {
        /// <summary>
        /// Makes the same copy as the constructor, typed to a concrete provider parameter class; it
        /// returns a new object on each call and leaves DataType, Precision and Scale unset.
        /// </summary>
        public static SpParameter Convert(T parm)
        {
            var parameter=new SpParameter();

            parameter.Name = parm.ParameterName;
            
            parameter.Size = parm.Size;
            parameter.Nullable = parm.IsNullable;
            parameter.Direction = parm.Direction;

            return parameter;
        }
    }
}
