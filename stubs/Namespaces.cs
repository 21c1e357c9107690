// Stand-in for four outside libraries (PowerUI, Spine, MarkerlessAR image recognition, the wish
// object loader) that src/ imports with `using` but never calls: each namespace holds one internal
// placeholder so that it exists for the other assembly.
namespace PowerUI
{
	internal static class PowerUINamespacePlaceholder { }
}

namespace Spine
{
	internal static class SpineNamespacePlaceholder { }
}

namespace MarkerlessAR.ImageRecognition
{
	internal static class ImageRecognitionNamespacePlaceholder { }
}

namespace UnityWishObjectLoader
{
	internal static class WishObjectLoaderNamespacePlaceholder { }
}
