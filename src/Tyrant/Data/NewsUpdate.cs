/*
 * A news item read from static data: date, title, picture, text.
 */
namespace Tyrant.Data
{
    public class NewsUpdate : XmlObject
    {
        public string Date { get; set; }
        public string Title { get; set; }
        public string Picture { get; set; }
        public string Text { get; set; }
    }
}
