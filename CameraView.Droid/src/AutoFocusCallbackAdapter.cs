/*
 * Bridges the camera's auto-focus callback to a task: Completed finishes with the success flag the
 * first time OnAutoFocus fires.
 */
using System;
using System.Threading.Tasks;
using Android.Hardware;

namespace CameraView.Droid
{
    class AutoFocusCallbackAdapter: Java.Lang.Object, Camera.IAutoFocusCallback
    {
        private readonly TaskCompletionSource<bool> _tcs = new TaskCompletionSource<bool>();
        
        public Task<bool> Completed => _tcs.Task;
        
        public void OnAutoFocus(bool success, Camera camera)
        {
            _tcs.TrySetResult(success);
        }
    }
}
