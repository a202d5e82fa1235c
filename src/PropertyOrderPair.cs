/*
 * Pairs a property name with its order so that sorting ranks by order ascending, then by name for
 * ties; PropertySorter sorts these pairs and passes the names on to
 * PropertyDescriptorCollection.Sort.
 */
using System;
namespace Utils
{
    public class PropertyOrderPair : IComparable
    {
        private int _order;
        private string _name;
        public string Name
        {
            get { return _name; }
        }
        public PropertyOrderPair(string name, int order)
        {
            _order = order; _name = name;
        } // IComparable interface
        public int CompareTo(object obj)
        {
            int newOrder = ((PropertyOrderPair)obj)._order;
            // Order the properties by name
            if (newOrder == _order)
            {
                string newName = ((PropertyOrderPair)obj)._name;
                return string.Compare(_name, newName);
            }
            if (newOrder > _order) return -1; return 1;
        }
    }
}
