// The start: does the Android host's part. It starts the main thread, launches MainActivity, the
// app's launcher activity, as Android would (created, started, resumed) and runs until stopped.
// What the stand-ins print is the screen; a dialog is answered with one line on standard input.
using System.Threading;
using Android.App;
using CalriRex.Droid;

Instrumentation.StartMainLooperThread();
new Instrumentation().StartActivitySync<MainActivity>();
Thread.Sleep(Timeout.Infinite);
