/*
 * A node's link, held as its URL alone.
 */
namespace Business.BusinessModel.Model
{
    public class LinkModel
    {
        public string Url { get; set; }
    }
}
