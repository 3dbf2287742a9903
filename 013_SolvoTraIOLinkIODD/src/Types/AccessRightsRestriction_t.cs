/*
 * Access rights restriction of an item, read from and written back to the accessRightRestriction
 * attribute. It reuses the Read and Write flags of AccessRights_t. Unlike that base, an absent
 * attribute or the default constructor sets both flags to false, which counts as no restriction.
 * Serializing an unrestricted value yields no attribute at all.
 */
using System;
using System.Linq;
using System.Xml;
using SolvoTra.IOLink.IODD.Interfaces;

namespace SolvoTra.IOLink.IODD.Types
{
    [Serializable]
    public class AccessRightsRestriction_t : AccessRights_t, IEquivalent<AccessRightsRestriction_t>
    {
        #region public constants

        public const string AttributeAccessRightRestriction = "accessRightRestriction";

        #endregion

        #region Public Properties

        /// <summary>
        /// True when either flag is set; both false means nothing is restricted.
        /// </summary>
        public Boolean IsRestricted
        {
            get
            {
                return Read || Write;
                
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns null when not restricted, so callers must check before appending. Otherwise the
        /// flags map to rw, wo or ro.
        /// </summary>
        public override XmlAttribute ToXmlAttribute(XmlDocument xDoc)
        {
            XmlAttribute accessRightAttribute = xDoc.CreateAttribute(AttributeAccessRightRestriction);
            if (IsRestricted)
            {
                if (Read == true && Write==true)
                {
                    accessRightAttribute.Value = "rw";
                }
                else if(Read==false && Write==true)
                {
                    accessRightAttribute.Value = "wo";
                }
                else if(Read==true && Write==false)
                {
                    accessRightAttribute.Value = "ro";
                }

            }
            else
            {
                accessRightAttribute = null;
            }
            
            return accessRightAttribute;
        }

        /// <summary>
        /// Keeps the restriction type, so the copy still serializes under the restriction attribute
        /// name.
        /// </summary>
        public override AccessRights_t Clone()
        {
            return new AccessRightsRestriction_t(Read, Write);
        }

        /// <summary>
        /// Both flags false gives NotGiven.
        /// </summary>
        public override Access GetAccessRightsDescription()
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
        /// <summary>
        /// Compares only the two flags; null is never equivalent.
        /// </summary>
        public Boolean EquivalentTo(AccessRightsRestriction_t other)
        {
            if (other == null)
                return false;

            return Read == other.Read
                && Write == other.Write ;
        }
        #endregion

        #region C'tors
        public AccessRightsRestriction_t()
        {
            Read = false;
            Write = false;
        }

        public AccessRightsRestriction_t(Boolean read, Boolean write):base(read,write)
        {
           
        }

        /// <summary>
        /// Each letter is tested on its own: ro gives Read only, wo gives Write only, rw gives
        /// both, and a value with neither letter leaves both false.
        /// </summary>
        public AccessRightsRestriction_t(XmlAttribute accessRightRestrictionAttribute)
        {
            if (accessRightRestrictionAttribute != null)
            {
                if (accessRightRestrictionAttribute.Value.Contains("r"))
                {
                    Read = true;
                }
                else
                {
                    Read = false;
                }             
                if (accessRightRestrictionAttribute.Value.Contains("w"))
                {
                    Write = true;
                }
                else
                {
                    Write = false;
                }
               
            }
            else
            {
                Read = false;
                Write = false;
            }
        }
        #endregion
    }
}
