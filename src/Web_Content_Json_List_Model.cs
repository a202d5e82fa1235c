/*
 * One link inside a section; the lowercase property names are the keys in the web content file.
 */
namespace Utils
{
    public class Web_Content_Json_List_Model
    {

        public string title { get; set; }
        public string url { get; set; }

    }
}
