using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace GALDALOR.Sesam.Commons.SifTool
{
    internal class ComponentDataTypeDefinition<T> : BasisData where T : BasisDataType, new()
    {
        private T t;
        private int irstrs;
        private int lenrec;

        private List<Component> components;

        internal override void SetData(SuperElementResults sr)
        {
            t = new T();
            if (sr.ResultCard.Contains(t.Name))
            {
                int length = (int)sr.ResultData[0];
                irstrs = (int)sr.ResultData[1];
                this.SetIdentification(irstrs);
                lenrec = (int)sr.ResultData[2];

                // The component numbers follow the length, the data type number and the record
                // length, so they start at index 3.
                int i = 2;
                components = new List<Component>(lenrec);
                for (int j = 0; j < lenrec; j++)
                {
                    int icomp = (int)sr.ResultData[++i];
                    // This stays null because GetComponentType cannot hand back a description, so
                    // every Component gets a null description.
                    String description = null;
                    String component = t.GetComponentType(icomp, description);
                    Component aComponent = new Component(icomp, component, description);
                    components.Add(aComponent);
                }

            }
            else
            {
                // This runs only when the card name does not match. t has already been created
                // above, so t.Name is available for the message.
                throw new ArgumentException("Error from ComponentDataTypeDefinition::SetData - Wrong card passed should have been " + t.Name + " but was " + sr.ResultCard);
            }
        }

        /// <summary>
        /// The numbers of components stored for each node
        /// </summary>
        public int LengthOfDataType
        {
            get { return lenrec; }
        }

        /// <summary>
        /// The various components defined
        /// </summary>
        public List<Component> Components { get { return components; } }

        /// <summary>
        /// Method for printing the input data
        /// </summary>
        /// <param name="anSW"></param>
        public void print(StreamWriter anSW)
        {
            if (anSW != null)
            {
                anSW.WriteLine(" ");
                anSW.WriteLine("Component data type number = " + irstrs.ToString());
                anSW.WriteLine("Length of data type        = " + lenrec.ToString());
                if (components != null)
                {
                    foreach (Component component in components)
                    {
                        component.print(anSW);
                    }
                }
            }
        }

    }
    internal class Component
    {
        private int icomp;

        private String component;
        private String description;

        public Component() { }

        public Component(int i, String c, String d)
        {
            icomp = i;
            component = c;
            description = d;
        }

        /// <summary>
        /// Component number as read from the sif file
        /// </summary>
        public int ComponentNumber { get { return icomp; } }

        /// <summary>
        /// Component type i.e FORCE-X, STRESS-VON-MISES (may be retrievable with a the method GetComponentType, but never done)
        /// </summary>
        public String ComponentType { get { return component; } }

        /// <summary>
        /// A string containing a description of the result for this point
        /// </summary>
        public String ComponentDescription { get { return description; } }

        /// <summary>
        /// Method for printing the input data
        /// </summary>
        /// <param name="anSW"></param>
        public void print(StreamWriter anSW)
        {
            if (anSW != null)
            {
                anSW.WriteLine(" " + this.icomp.ToString() + " " + component + " : " + description);
            }
        }
    }
}
