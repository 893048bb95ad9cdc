// A small working replacement for GifImageLib's GifImage, which the package registry does not serve:
// an Image control that StatusWindow.xaml places bare, with no source of its own.
using System.Windows.Controls;

namespace GifImageLib
{
    public class GifImage : Image
    {
    }
}
