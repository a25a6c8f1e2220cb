// Stand-in for the maker's image library (SolneDor.ImageResources): its assembly embeds the blank
// images in this folder under the names the administration tool reads.
namespace SolneDor.ImageResources
{
    public class ImageIdentifier
    {
    }
}
