/*
 * Holds one preset's id, printer, template, width, height and input as strings, all set by the
 * constructor; width and height stay text and are not parsed.
 */
namespace lib
{
    class Preset
    {
        public string id { get; set; }
        public string printer { get; set; }
        public string template { get; set; }
        public string width { get; set; }
        public string height { get; set; }
        public string input { get; set; }
        public Preset(string id, string printer, string template, string width, string height, string input)
        {
            this.id = id;
            this.printer = printer;
            this.template = template;
            this.width = width;
            this.height = height;
            this.input = input;
        }
    }
}
