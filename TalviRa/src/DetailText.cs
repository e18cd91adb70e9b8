/*
 * Holds one piece of text together with its font family and font size, all kept as strings.
 */
namespace TalviRa
{
    public class DetailText
    {
        public string text;
        public string fontFamily = "";
        public string fontSize = "11";
    }
}
