/*
 * Serializable schema model of tables, views and procedures plus the provider and connection
 * string, which tracks unsaved changes in one flag. Each property setter raises the flag, Save
 * writes the object as UTF-8 XML to a file and clears it, and SetModified lets callers set it
 * directly. The XmlInclude attributes name the types the XML serializer must know when writing
 * this model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using System.Xml.Serialization;
using MiveZa.IO;
using MiveZa.Xml;

namespace MiveZa.DbObjects
{
    /// <summary>
    /// 表示一个数据库对象模型
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Table))]
    [XmlInclude(typeof(TableMeta))]
    [XmlInclude(typeof(View))]
    [XmlInclude(typeof(ProgramScript))]
    [XmlInclude(typeof(Column))]
    public class DbMeta
    {
        string connectionString;
        string dbProvider;
        /// <summary>
        /// Set by every property setter and cleared by Save; changing a list's contents with Add or
        /// Remove does not set it, since only replacing a whole list goes through a setter.
        /// </summary>
        bool modified;
        string name;
        List<ProgramScript> procedures;
        List<TableMeta> tables;
        List<View> views;

        /// <summary>
        /// Schema名称
        /// </summary>
        [Description("Schema Name")]
        [Category("Descriptions")]
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                modified = true;
            }
        }

        /// <summary>
        /// Database Provider Name
        /// </summary>
        [Description("Database Provider Name")]
        [Category("Descriptions")]
        public string DbProvider
        {
            get { return dbProvider; }
            set
            {
                dbProvider = value;
                modified = true;
            }
        }

        /// <summary>
        /// Connection String
        /// </summary>
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [Description("Database Connection String")]
        [Category("Descriptions")]
        public string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value;
                modified = true;
            }
        }

        /// <summary>
        /// 表
        /// </summary>
        [Browsable(false)]
        public List<TableMeta> Tables
        {
            // Unlike Database, these lists are not created on read and stay null until assigned.
            get { return tables; }
            set
            {
                tables = value;
                modified = true;
            }
        }

        /// <summary>
        /// 视图
        /// </summary>
        [Browsable(false)]
        public List<View> Views
        {
            get { return views; }
            set
            {
                views = value;
                modified = true;
            }
        }

        /// <summary>
        /// 脚本
        /// </summary>
        [Browsable(false)]
        public List<ProgramScript> Procedures
        {
            get { return procedures; }
            set
            {
                procedures = value;
                modified = true;
            }
        }

        /// <summary>
        /// Read-only, so an XML serializer leaves it out of the saved file.
        /// </summary>
        [Browsable(false)]
        public bool Modified
        {
            get { return modified; }
        }

        /// <summary>
        /// Set the model's status e be modified.
        /// </summary>
        /// <param name="hasModified"></param>
        public void SetModified(bool hasModified)
        {
            modified = hasModified;
        }

        /// <summary>
        /// Save model to xml file;
        /// </summary>
        /// <param name="fileName"></param>
        public void Save(string fileName)
        {
            // The flag is cleared only after the write returns, so if serializing or writing
            // throws, the model stays marked modified.
            var xml = XmlSerializerHelper.GetXmlStringFromObject(this);
            FileIO.WriteText(fileName, xml, Encoding.UTF8);
            modified = false;
        }

        /// <summary>
        /// Returns the raw name field, which is null until Name is set.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
