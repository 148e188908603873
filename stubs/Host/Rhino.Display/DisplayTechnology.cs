// Stand-in for the CAD host's display technologies.
namespace Rhino.Display
{
  public enum DisplayTechnology
  {
    None = 0, OpenGL = 1, DirectX = 2, Metal = 3, MetalGPU = 4, DirectX11 = 5, Direct3d11 = 6, Direct3d12 = 7, Vulkan = 8, Software = 9
  }
}
