/*
 * The stand-in's host: what Android itself does around an app. One main thread with a
 * SynchronizationContext runs every posted action; the host starts activities, passes taps,
 * typing and keys to them, answers permission requests, and prints the screen. The device program
 * and the tests drive the app through it. The app is idle when the main thread has had nothing to do
 * for a while and no HTTP request is on its way. Each start loads the app anew in its own load context,
 * so a start is a fresh process for the app's static state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Permission = Android.Content.PM.Permission;

namespace Android.Host
{
    public static class AndroidHost
    {
        public const int ScreenWidth = 720;
        public const int ScreenHeight = 1280;
        public const float Density = 2;

        private static BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private static volatile bool _executing;
        private static long _lastWork;
        private static int _requests;

        static AndroidHost()
        {
            _queue.CompleteAdding();
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object?>>(OnHttpEvent));
            }));
        }

        private static void OnHttpEvent(KeyValuePair<string, object?> e)
        {
            if (e.Key.EndsWith("HttpRequestOut.Start"))
                Interlocked.Increment(ref _requests);
            else if (e.Key.EndsWith("HttpRequestOut.Stop"))
                Interlocked.Decrement(ref _requests);
            Interlocked.Exchange(ref _lastWork, Environment.TickCount64);
        }

        public static readonly List<Activity> Activities = new List<Activity>();
        public static readonly HashSet<string> GrantedPermissions = new HashSet<string>();
        public static readonly List<string> Lines = new List<string>();
        public static Context Application { get; private set; } = new Context();
        internal static (string Name, string? Version) Package { get; private set; }
        public static bool GrantPermissions { get; set; } = true;
        public static bool ScreenOn { get; set; } = true;
        public static string? CameraImage { get; set; }
        public static View? Focused { get; internal set; }
        public static bool Ended { get; private set; }
        public static Activity? TopActivity => Activities.LastOrDefault();

        /// <summary>Loads the app from its folder in a new load context and gives its launcher activity.</summary>
        public static Type FindLauncher(string appAssemblyPath)
        {
            var context = new AppLoadContext(Path.GetDirectoryName(Path.GetFullPath(appAssemblyPath))!);
            var assembly = context.LoadFromAssemblyPath(Path.GetFullPath(appAssemblyPath));
            return assembly.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        }

        /// <summary>Starts the main thread and, on it, the activity as the launcher does.</summary>
        public static void Start(Type activityType)
        {
            Stop();
            // The app's personal folder is HOME, as Android gives each app a folder of its own.
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Environment.GetEnvironmentVariable("HOME"));
            _queue = new BlockingCollection<Action>();
            Activities.Clear();
            GrantedPermissions.Clear();
            lock (Lines)
                Lines.Clear();
            Application = new Context();
            GrantPermissions = true;
            ScreenOn = true;
            CameraImage = null;
            Focused = null;
            // The app's package name and version come from its manifest, as Android reads them.
            var manifest = Path.Combine(Path.GetDirectoryName(activityType.Assembly.Location)!, "AndroidManifest.xml");
            var root = File.Exists(manifest) ? XElement.Load(manifest) : null;
            Package = ((string?)root?.Attribute("package") ?? activityType.Assembly.GetName().Name!,
                (string?)root?.Attribute(XName.Get("versionName", "http://schemas.android.com/apk/res/android")));
            Ended = false;
            var queue = _queue;
            new Thread(() => Loop(queue)) { IsBackground = true, Name = "main" }.Start();
            Post(() => Application.StartActivity(new Intent(Application, activityType)));
            WaitIdle();
        }

        /// <summary>Ends the app as a killed process ends: its activities go, and its thread stops.</summary>
        public static void Stop()
        {
            if (!_queue.IsAddingCompleted)
                Run(() => Activities.ToList().ForEach(a => a.Finish()));
            _queue.CompleteAdding();
        }

        private static void Loop(BlockingCollection<Action> queue)
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext(queue));
            foreach (var action in queue.GetConsumingEnumerable())
            {
                _executing = true;
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Log($"[crash] {e}");
                }
                finally
                {
                    Interlocked.Exchange(ref _lastWork, Environment.TickCount64);
                    _executing = false;
                }
            }
        }

        public static void Post(Action action) => Post(_queue, action);

        private static void Post(BlockingCollection<Action> queue, Action action)
        {
            Interlocked.Exchange(ref _lastWork, Environment.TickCount64);
            try
            {
                queue.Add(action);
            }
            catch (InvalidOperationException)
            {
                // The app has ended: its work is dropped.
            }
        }

        /// <summary>Runs the action on the main thread, then waits until the app is idle.</summary>
        public static T Run<T>(Func<T> func)
        {
            var result = default(T);
            Post(() => result = func());
            WaitIdle();
            return result!;
        }

        public static void Run(Action action) => Run(() => { action(); return 0; });

        /// <summary>Waits until the main thread has had nothing to do for a while.</summary>
        public static void WaitIdle(int quietMs = 150, int timeoutMs = 15000)
        {
            var end = Environment.TickCount64 + timeoutMs;
            while (Environment.TickCount64 < end)
            {
                if (_queue.Count == 0 && !_executing && _requests == 0 && Environment.TickCount64 - Interlocked.Read(ref _lastWork) >= quietMs)
                    return;
                Thread.Sleep(10);
            }
        }

        public static void Log(string line)
        {
            lock (Lines)
                Lines.Add(line);
            Console.WriteLine(line);
        }

        internal static void StartActivity(Intent intent)
        {
            if (intent.Component == null)
            {
                Log($"[intent] {intent}");
                return;
            }
            Post(() =>
            {
                var activity = (Activity)Activator.CreateInstance(intent.Component)!;
                activity.Intent = intent;
                Activities.Add(activity);
                activity.Create();
            });
        }

        internal static void Finished(Activity activity)
        {
            Activities.Remove(activity);
            Ended = Activities.Count == 0;
        }

        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var grant = GrantPermissions;
            Post(() =>
            {
                if (grant)
                    GrantedPermissions.UnionWith(permissions);
                var results = permissions.Select(_ => grant ? Permission.Granted : Permission.Denied).ToArray();
                activity.OnRequestPermissionsResult(requestCode, permissions, results);
            });
        }

        private static View? Content => TopActivity?.Decor;

        public static void Tap(float x, float y) => Run(() => TapAt(x * Density, y * Density));

        /// <summary>Taps the middle of the view showing the text (or hint), scrolled into sight first.</summary>
        public static bool Tap(string text)
        {
            return Run(() =>
            {
                var view = Shown(Content).FirstOrDefault(v => TextOf(v) == text);
                if (view == null)
                    return false;
                for (var parent = view.Parent; parent != null; parent = parent.Parent)
                {
                    if (parent is ScrollView scroll)
                    {
                        var top = view.ScreenY - scroll.ScreenY;
                        if (top < 0 || top + view.Height > scroll.Height)
                            scroll.ScrollY = Math.Max(0, scroll.ScrollY + (int)top);
                    }
                }
                TapAt(view.ScreenX + view.Width / 2f, view.ScreenY + view.Height / 2f);
                return true;
            });
        }

        private static void TapAt(float x, float y)
        {
            var target = Content?.DispatchDown(x, y);
            target?.OnTouchEvent(new MotionEvent(MotionEventActions.Up, x - target.ScreenX, y - target.ScreenY));
        }

        /// <summary>Sets the text of the focused field, as typing does.</summary>
        public static void Type(string text) => Run(() =>
        {
            if (Focused is EditText edit)
                edit.Text = text;
        });

        public static void Enter() => Run(() => Focused?.RaiseKeyPress(Keycode.Enter));

        public static void Back() => Run(() => TopActivity?.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back)));

        /// <summary>One line per visible view: type, x, y, width and height in dp, and its text or hint.</summary>
        public static string Screen() => Run(() =>
        {
            var screen = new StringBuilder();
            foreach (var view in Shown(Content))
            {
                var depth = 0;
                for (var parent = view.Parent; parent != null && parent != Content; parent = parent.Parent)
                    depth++;
                var text = TextOf(view);
                screen.Append(' ', depth * 2).Append($"{view.GetType().Name} {view.ScreenX / Density:0},{view.ScreenY / Density:0},{view.Width / Density:0},{view.Height / Density:0}");
                screen.AppendLine(string.IsNullOrEmpty(text) ? "" : $" \"{text}\"");
            }
            return screen.ToString();
        });

        public static IEnumerable<View> Shown(View? view)
        {
            if (view == null || view.Visibility != ViewStates.Visible || view.Width <= 0 || view.Height <= 0)
                yield break;
            if (view != Content)
                yield return view;
            if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    foreach (var child in Shown(group.GetChildAt(i)))
                        yield return child;
                }
            }
        }

        private static string? TextOf(View view) => view switch
        {
            TextView text => string.IsNullOrEmpty(text.Text) ? text.Hint : text.Text,
            Webkit.WebView web => web.Url,
            _ => null,
        };

        private class Observer<T> : IObserver<T>
        {
            private readonly Action<T> _onNext;

            public Observer(Action<T> onNext)
            {
                _onNext = onNext;
            }

            public void OnNext(T value) => _onNext(value);

            public void OnError(Exception error)
            {
            }

            public void OnCompleted()
            {
            }
        }

        private class MainThreadContext : SynchronizationContext
        {
            private readonly BlockingCollection<Action> _queue;

            public MainThreadContext(BlockingCollection<Action> queue)
            {
                _queue = queue;
            }

            public override void Post(SendOrPostCallback d, object? state) => AndroidHost.Post(_queue, () => d(state));

            public override void Send(SendOrPostCallback d, object? state) => d(state);
        }

        private class AppLoadContext : AssemblyLoadContext
        {
            private readonly string _folder;

            public AppLoadContext(string folder)
            {
                _folder = folder;
            }

            protected override Assembly? Load(AssemblyName name)
            {
                var path = Path.Combine(_folder, name.Name + ".dll");
                return name.Name != typeof(AndroidHost).Assembly.GetName().Name && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
