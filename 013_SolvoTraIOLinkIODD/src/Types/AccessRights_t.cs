/*
 * Read and write permission of an item, parsed from and written to the accessRights attribute. The
 * defaults grant both read and write: the parameterless constructor and a null attribute both set
 * the two flags to true. ReadOnly, WriteOnly and ReadWrite are derived from the two flags. The
 * derived AccessRightsRestriction_t overrides serialization, cloning and the description.
 */
using System;
using System.Xml;
using SolvoTra.IOLink.IODD.Interfaces;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
    public class AccessRights_t
    {
        #region public constants
        public const string AttributeAccessRights = "accessRights";
        #endregion

        #region Private Fields

        private Boolean _read;
        private Boolean _write;

        #endregion

        #region Public Properties

        public Boolean Read
        {
            get { return _read; }
            set { _read = value; }
        }

        public Boolean Write
        {
            get { return _write; }
            set { _write = value; }
        }
        public Boolean ReadOnly
        {
            get { return Read && !Write; }
        }

        public Boolean WriteOnly
        {
            get { return !Read && Write; }
        }

        public Boolean ReadWrite
        {
            get { return Read && Write; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Always returns an attribute. With both flags false it still writes rw, the same text as
        /// full access, so reading that attribute back sets both flags to true.
        /// </summary>
        public  virtual XmlAttribute ToXmlAttribute(XmlDocument xDoc)
        {


            XmlAttribute accessRightAttribute = xDoc.CreateAttribute(AttributeAccessRights);

            if (Read == true && Write == true)
            {
                accessRightAttribute.Value = "rw";
            }
            else if (Read == false && Write == true)
            {
                accessRightAttribute.Value = "wo";
            }
            else if (Read == true && Write == false)
            {
                accessRightAttribute.Value = "ro";
            }
            else  //both false
            {
               accessRightAttribute.Value = "rw";
            }
           
                     

            
            return accessRightAttribute;
        }

        /// <summary>
        /// Creates a new instance with the same flags; it is virtual so that a restriction clones
        /// as its own type.
        /// </summary>
        public virtual AccessRights_t Clone()
        {
            return new AccessRights_t(Read, Write);
        }

        /// <summary>
        /// Both flags false gives NotGiven, even though ToXmlAttribute writes that state as rw.
        /// </summary>
        public virtual Access GetAccessRightsDescription()
        {           
            if (Read == true && Write == true)
            {
                return Access.ReadWrite;
            }
            else if (Read == false && Write == true)
            {
                return Access.WriteOnly;
            }
            else if (Read == true && Write == false)
            {
                return Access.ReadOnly;
            }
            return Access.NotGiven;
        }
        #endregion

        #region C'tors
        public AccessRights_t()
        {
            _read = true;
            _write = true;
        }

        public AccessRights_t(Boolean read, Boolean write)
        {
            Read = read;
            Write = write;
        }

        /// <summary>
        /// Each letter sets its own flag: ro gives read only and wo gives write only. A missing
        /// attribute means full access.
        /// </summary>
        public AccessRights_t(XmlAttribute accessrightsAttribute)
        {
            if (accessrightsAttribute != null)
            {
                if (accessrightsAttribute.Value.Contains("r"))
                {
                    _read = true;
                }
                else
                {
                    _read = false;

                }

                if (accessrightsAttribute.Value.Contains("w"))
                {
                    _write = true;
                }
                else 
                {
                    _write = false;
                }

               
            }
            else
            {
                _read = true;
                _write = true;
            }
        }
        #endregion
    }
}
