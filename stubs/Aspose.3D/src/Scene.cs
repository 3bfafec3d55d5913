// Stand-in for Aspose.ThreeD.Scene: the callers only hold a field of this type; no 3D loading is available.
namespace Aspose.ThreeD
{
	public class Scene
	{
	}
}
