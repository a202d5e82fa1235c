/*
 * One section of the web content file: its title, css and list of links, stored under these
 * lowercase keys.
 */
using System.Collections.Generic;

namespace Utils
{
    public class Web_Content_Json_Model
    {

        public string title { get; set; }
        public string css { get; set; }

        public List<Web_Content_Json_List_Model> list { get; set; }

    }
}
