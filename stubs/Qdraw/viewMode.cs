// Stand-in for the CAD vendor's renderer (Qdraw), which can't be had here: the view modes that
// QModelDraw sets.
namespace Qdraw
{
    public enum viewMode
    {
        vm_image,
        vm_image_show_dimlines
    }
}
