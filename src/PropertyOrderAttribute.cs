/*
 * Marks a property with an int position that PropertySorter reads to order it in the property
 * grid.
 */
using System;
namespace Utils
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        // Private fields
        private int _order;
        // Constructor
        public PropertyOrderAttribute(int order)
        {
            _order = order;
        }
        // Public properties
        public int Order
        {
            get { return _order; }
        }
    }
}
