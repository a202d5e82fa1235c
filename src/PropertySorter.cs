using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
namespace Utils
{
    public class PropertySorter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        { // Get the collection of properties
            // The sort is done on names, so every property from the descriptor collection must
            // appear exactly once in the list.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes); // Use an array list to sort them
            ArrayList orderedProperties = new ArrayList(); foreach (PropertyDescriptor pd in pdc)
            {
                // Get the PropertyOrderAttribute for each property
                Attribute attribute = pd.Attributes[typeof(PropertyOrderAttribute)]; if (attribute != null)
                { // If it exists, use the Order value
                    PropertyOrderAttribute poa = (PropertyOrderAttribute)attribute;
                    orderedProperties.Add(new PropertyOrderPair(pd.Name, poa.Order));
                }
                else
                { // Otherwise, use the default value of zero
                    // Properties without the attribute all share order 0 and so sort
                    // alphabetically ahead of ordered ones.
                    orderedProperties.Add(new PropertyOrderPair(pd.Name, 0));
                }
            } // Perform the actual order using the value PropertyOrderPair
            // classes implementation of IComparable
            orderedProperties.Sort();
            ArrayList propertyNames = new ArrayList();
            foreach (PropertyOrderPair pop in orderedProperties)
            {
                propertyNames.Add(pop.Name);
            } return pdc.Sort((String[])propertyNames.ToArray(typeof(String)));
        }
    }
}
