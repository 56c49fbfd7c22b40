using System.Drawing;

namespace Camera
{
    /// <summary>
    /// 相机画面显示：扫描界面实现它并赋给 CodeReader.CameraDisplay，读码相机的实时图像交给 Display。
    /// </summary>
    public interface ICameraDisplay
    {
        void Display(Image image);
    }
}
