/*
 * Registers CameraScannerWidgetView as the view built by the factory for each CameraScannerWidget.
 */
namespace Widgets.Camera.Droid
{
    public class CameraWidgetModule
    {
        public static void Register(Widgets.Droid.ViewFactory viewFactory)
        {
            viewFactory.RegisterView<CameraScannerWidget, CameraScannerWidgetView>(vf => new CameraScannerWidgetView(vf));
        }
    }
}
