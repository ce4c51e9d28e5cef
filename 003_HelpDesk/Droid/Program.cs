// Plays Android launching HelpDesk's main activity; the screen is shown on the console and the
// user's touches are read from standard input (see README).
Xamarin.Forms.Platform.Android.FormsAppCompatActivity.Launch(new HelpDesk.Droid.MainActivity());
