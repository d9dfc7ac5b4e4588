/*
 * Declares an awaitable method that returns a Xamarin.Forms Size for an image file name.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ImageFillWidthForms
{
    public interface IImageSizer
    {
        Task<Size> GetSizeForImage(string fileName);
    }
}
