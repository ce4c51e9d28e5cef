/*
 * Downloads a file from a URL into the device's public Downloads folder, reports progress and the
 * outcome through two events, and on success opens the system package installer on that file. Each
 * of the three download methods builds a new WebClient and records the download's ID and target
 * path in `downloads`, keyed by that client. It then reads the Content-Length with a separate
 * request and awaits the file transfer. Each method wires its own completion handler, and all
 * three handlers follow the same order. The handler takes its ID and path out of the map, raises
 * OnFileDownloaded, unhooks itself, waits three seconds and starts an install intent. The static
 * `webClient`, `ID` and `TotalBytes` always hold the values of the most recently started download,
 * and CancelDownload and the progress handler work from these.
 */
using System.IO;
using System.Threading.Tasks;

using Java.IO;

using Android.OS;
using Android.Net;
using Android.Content;
using Android.Telephony;

using AndroidX.Core.Content;

using Xamarin.Forms;

using ZENSANIA.DependencyImpl;
using ZENSANIA.DependencyServices;

using Plugin.Connectivity;

namespace ZENSANIA.Droid.DependencyImpl
{
    public class AndroidDownloader : IDownloader
    {
        /// <summary>
        /// Each path field holds the last target path its own download method computed. The
        /// completion handlers take the path from `downloads` instead, so these fields change
        /// nothing once a transfer has started.
        /// </summary>
        string pathToNewFile = "", pathToNewFile_new = "",pathToNewFile_indivisual="";
        /// <summary>
        /// Static, so it is shared by every instance of this class. Each download call replaces it,
        /// and the cancel branches also replace it. CancelDownload acts only on the client it holds
        /// at that moment.
        /// </summary>
        public static System.Net.WebClient webClient;
        /// <summary>
        /// The ID from the latest download call. It is used for the failure events raised by the
        /// download methods and by the progress handler, so it may name a later download than the
        /// one that failed.
        /// </summary>
        int ID;
        // Each running download's ID and file by its client, as several can run at once.
        readonly System.Collections.Generic.Dictionary<System.Net.WebClient, (int ID, string Path)> downloads = new System.Collections.Generic.Dictionary<System.Net.WebClient, (int ID, string Path)>();
        /// <summary>
        /// Content-Length of the latest download. It is 0 when the header is missing, because
        /// Convert.ToInt64 turns a null string into 0.
        /// </summary>
        long TotalBytes;
        /// <summary>
        /// Last computed percentage. It is set back to 0 after a successful download.
        /// </summary>
        int iPorgress;
        /// <summary>
        /// Status text of an appUpdateStatus entry before the progress handler rewrites it.
        /// Comparing against it lets the progress event fire only when the text actually changes.
        /// </summary>
        string strCurrentProgress="";

        /// <summary>
        /// Raised with true once per successful download. Failure (false) can be raised from the
        /// download methods, the completion handlers or the progress handler.
        /// </summary>
        public event System.EventHandler<DownloadEventArgs> OnFileDownloaded;

        /// <summary>
        /// Carries a percentage and the ID of an App.appUpdateStatus entry, not the download's own
        /// ID.
        /// </summary>
        public event System.EventHandler<DownloadProgressEventArgs> OnFileDownloadProgress;

        

        /// <summary>
        /// Saves the URL's file under the Downloads folder, reports progress, and completes through
        /// Completed. Every exception is turned into a failure event, so the returned task never
        /// faults.
        /// </summary>
        public async System.Threading.Tasks.Task DownloadFile(string url, string folder,int _ID)
        {
            // The Downloads folder under the external storage root.
            string downloadsDir = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, Android.OS.Environment.DirectoryDownloads);
            try
            {
                webClient = new System.Net.WebClient();
                // Raises the per-host connection limit for this URL's service point. Many
                // downloads from the same host can then run at once instead of queuing behind the
                // default limit.
                System.Net.ServicePointManager.FindServicePoint(new System.Uri(url)).ConnectionLimit = 400;

                webClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
                webClient.DownloadFileCompleted += Completed;

                // The file name is the URL's last path segment, so two downloads with the same
                // name write to the same file.
                pathToNewFile = System.IO.Path.Combine(downloadsDir, System.IO.Path.GetFileName(url));

                this.ID = _ID;
                // Recorded before any network call, so the completion handler can find this
                // client's ID and path even if another download has replaced `webClient` and `ID`
                // in the meantime.
                downloads[webClient] = (_ID, pathToNewFile);
                // When offline, failure is reported at once and no request is made.
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    // Opens and immediately disposes a response stream only to fill
                    // ResponseHeaders. The file itself is then fetched by a second request.
                    webClient.OpenRead(url).Dispose();
                    // The size is used for the progress percentage. A missing header gives 0, and
                    // the progress handler then falls back to WebClient's own percentage.
                    TotalBytes = System.Convert.ToInt64(webClient.ResponseHeaders["Content-Length"]);
                    // Completes the task when the transfer ends. DownloadFileCompleted runs the
                    // completion handler, which raises the success or failure event.
                    await webClient.DownloadFileTaskAsync(new System.Uri(url), pathToNewFile);
                }
                else
                {
                    if (OnFileDownloaded != null)
                    {
                        OnFileDownloaded(this, new DownloadEventArgs(false, ID));
                    }
                }

            }
            catch (System.Exception ex)
            {
                if (OnFileDownloaded != null)
                {
                    // Reports failure with the shared `ID`, which by this point may have been
                    // overwritten by a later call.
                    OnFileDownloaded(this, new DownloadEventArgs(false, ID));
                }
            }
        }

        /// <summary>
        /// Same flow as DownloadFile, but no progress handler is attached and completion runs
        /// through CompletedIndivisualApp. That handler also sets the view model's
        /// DownloadForAndroidStarted flag.
        /// </summary>
        public async System.Threading.Tasks.Task DownloadIndivisualFile(string url, string folder, int _ID)
        {
            string downloadsDir = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, Android.OS.Environment.DirectoryDownloads);
            // Creates the Downloads folder if it is missing, and does nothing if it already
            // exists.
            System.IO.Directory.CreateDirectory(downloadsDir);
            try
            {
                webClient = new System.Net.WebClient();
                System.Net.ServicePointManager.FindServicePoint(new System.Uri(url)).ConnectionLimit = 400;

                // Only the completion handler is wired, so this download never raises
                // OnFileDownloadProgress.
                webClient.DownloadFileCompleted += CompletedIndivisualApp;

                pathToNewFile_indivisual = System.IO.Path.Combine(downloadsDir, System.IO.Path.GetFileName(url));

                this.ID = _ID;
                downloads[webClient] = (_ID, pathToNewFile_indivisual);
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    webClient.OpenRead(url).Dispose();
                    TotalBytes = System.Convert.ToInt64(webClient.ResponseHeaders["Content-Length"]);
                    await webClient.DownloadFileTaskAsync(new System.Uri(url), pathToNewFile_indivisual);
                }
                else
                {
                    if (OnFileDownloaded != null)
                    {
                        OnFileDownloaded(this, new DownloadEventArgs(false, ID));
                    }
                }

            }
            catch (System.Exception ex)
            {
                if (OnFileDownloaded != null)
                {
                    OnFileDownloaded(this, new DownloadEventArgs(false, ID));
                }
            }
        }


        /// <summary>
        /// Same flow as DownloadFile with progress reporting, but completion runs through
        /// Completed_new. That handler calls AndroidUpdateAll after starting the installer.
        /// </summary>
        public async System.Threading.Tasks.Task DownloadFile_new(string url, string folder,int _ID)
        {
            string downloadsDir = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, Android.OS.Environment.DirectoryDownloads);
            // Creates the Downloads folder if it is missing, and does nothing if it already
            // exists.
            System.IO.Directory.CreateDirectory(downloadsDir);
            try
            {
                webClient = new System.Net.WebClient();
                System.Net.ServicePointManager.FindServicePoint(new System.Uri(url)).ConnectionLimit = 400;

                webClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
                // Completed_new also unhooks only itself, so each method's handler stays paired
                // with its own client.
                webClient.DownloadFileCompleted += Completed_new;

                pathToNewFile_new = System.IO.Path.Combine(downloadsDir, System.IO.Path.GetFileName(url));

                this.ID = _ID;
                downloads[webClient] = (_ID, pathToNewFile_new);
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    webClient.OpenRead(url).Dispose();
                    TotalBytes = System.Convert.ToInt64(webClient.ResponseHeaders["Content-Length"]);
                    await webClient.DownloadFileTaskAsync(new System.Uri(url), pathToNewFile_new);
                }
                else
                {
                    if (OnFileDownloaded != null)
                    {
                        OnFileDownloaded(this, new DownloadEventArgs(false, ID));
                    }
                }

            }
            catch (System.Exception ex)
            {
                if (OnFileDownloaded != null)
                {
                    OnFileDownloaded(this, new DownloadEventArgs(false, ID));
                }
            }
        }

        /// <summary>
        /// Handles the end of a DownloadFile transfer. There are three outcomes: error (failure
        /// event), cancellation (no event, client disposed) and success (success event, then the
        /// installer). As an async void handler, its awaits do not delay the WebClient that raised
        /// it.
        /// </summary>
        async void Completed(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // The client that finished, with its download's ID and file; another download may have
            // started since.
            var client = (System.Net.WebClient)sender;
            var (downloadID, downloadPath) = downloads[client];
            // Removed as soon as its completion is handled, so a later download that reuses the
            // same client slot cannot pick up this entry.
            downloads.Remove(client);
            try
            {

                // Error path: failure event and handlers unhooked. The client is not disposed
                // here.
                if (e.Error != null)
                {
                    if (OnFileDownloaded != null)
                    {
                        OnFileDownloaded(this, new DownloadEventArgs(false, downloadID));
                    }
                    client.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
                    client.DownloadFileCompleted -= Completed;
                    return;
                }

                // Cancellation raises no event. The finished client is disposed, and `webClient`
                // is left pointing at a fresh idle client so CancelDownload still has something to
                // call.
                if (e.Cancelled)
                {
                    client.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
                    client.DownloadFileCompleted -= Completed;

                    webClient = new System.Net.WebClient();
                    client.Dispose();

                    return;
                }

                try
                {
                    if (OnFileDownloaded != null)
                    {
                        // Raised before the install prompt, so listeners learn of success even if
                        // launching the installer fails.
                        OnFileDownloaded(this, new DownloadEventArgs(true, downloadID));
                    }


                    client.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
                    client.DownloadFileCompleted -= Completed;

                    iPorgress = 0;
                    // Waits three seconds before building the intent. Callers are not held up,
                    // because this method returns to the event source at the first await.
                    await System.Threading.Tasks.Task.Delay(3000);
                    Java.IO.File toInstallAppFile= new Java.IO.File(downloadPath);

                    if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                    {
                        
                        // The authority is the package name plus ".fileprovider". It must match a
                        // provider declared in the app manifest, or GetUriForFile throws and the
                        // inner catch swallows it.
                        Android.Net.Uri FilePath = FileProvider.GetUriForFile(Xamarin.Forms.Forms.Context, Xamarin.Forms.Forms.Context.ApplicationContext.PackageName + ".fileprovider", toInstallAppFile);

                        Intent intent = new Intent(Intent.ActionInstallPackage);
                        intent.SetData(FilePath);
                        // SetFlags replaces all intent flags. The read grant lets the installer
                        // open the content URI.
                        intent.SetFlags(ActivityFlags.GrantReadUriPermission);

                        Xamarin.Forms.Forms.Context.StartActivity(intent);
                    }

                    else
                    {
                        // Before N, a plain file URI with the APK MIME type is opened through
                        // ACTION_VIEW.
                        Intent promptInstall = new Intent(Intent.ActionView)
                            .SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(downloadPath)), "application/vnd.android.package-archive");
                        Xamarin.Forms.Forms.Context.StartActivity(promptInstall);
                    }

                }
                catch (System.Exception ex)
                {
                    // Failures while launching the installer are swallowed, because the success
                    // event has already been raised. Only the connectivity state is read here.
                    bool isnet = CrossConnectivity.Current.IsConnected;
                }
            }
            catch (System.Exception ex)
            {
                // Any other exception reports failure for this download's own ID, not the shared
                // `ID`.
                if (OnFileDownloaded != null)
                {
                    OnFileDownloaded(this, new DownloadEventArgs(false, downloadID));
                }

                client.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
                client.DownloadFileCompleted -= Completed;
            }
        }


        /// <summary>
        /// Handles the end of a DownloadIndivisualFile transfer with the same three outcomes as
        /// Completed. On success it also sets App.myAppsViewModel.DownloadForAndroidStarted once
        /// the installer intent has been started.
        /// </summary>
        async void CompletedIndivisualApp(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // The client that finished, with its download's ID and file; another download may have
            // started since.
            var client = (System.Net.WebClient)sender;
            var (downloadID, downloadPath) = downloads[client];
            downloads.Remove(client);
            try
            {

                if (e.Error != null)
                {
                    if (OnFileDownloaded != null)
                    {
                        OnFileDownloaded(this, new DownloadEventArgs(false, downloadID));
                    }

                    // Only the completion handler is removed, since this client never had the
                    // progress handler attached.
                    client.DownloadFileCompleted -= CompletedIndivisualApp;
                    return;
                }

                if (e.Cancelled)
                {
                    client.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
                    client.DownloadFileCompleted -= CompletedIndivisualApp;

                    webClient = new System.Net.WebClient();
                    // The finished client is disposed and `webClient` is replaced by a fresh idle
                    // client.
                    client.Dispose();

                    return;
                }

                try
                {
                    if (OnFileDownloaded != null)
                    {
                        OnFileDownloaded(this, new DownloadEventArgs(true, downloadID));
                    }


                    client.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
                    client.DownloadFileCompleted -= CompletedIndivisualApp;

                    iPorgress = 0;
                    // Waits three seconds before building the intent, as Completed does.
                    await System.Threading.Tasks.Task.Delay(3000);
                    Java.IO.File toInstallAppFile = new Java.IO.File(downloadPath);


                    if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                    {
                        Android.Net.Uri apkURI = FileProvider.GetUriForFile(
                                                    Xamarin.Forms.Forms.Context,
                                                    Xamarin.Forms.Forms.Context.ApplicationContext.PackageName + ".fileprovider", toInstallAppFile);

                        Intent intent = new Intent(Intent.ActionInstallPackage);
                        intent.SetData(apkURI);
                        intent.SetFlags(ActivityFlags.GrantReadUriPermission);

                        Xamarin.Forms.Forms.Context.StartActivity(intent);
                        // Set only after StartActivity returns without throwing. If launching
                        // fails, the inner catch leaves the flag unchanged.
                        App.myAppsViewModel.DownloadForAndroidStarted = true;
                    }

                    else
                    {
                        Intent promptInstall = new Intent(Intent.ActionView)
                            .SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(downloadPath)), "application/vnd.android.package-archive");
                        Xamarin.Forms.Forms.Context.StartActivity(promptInstall);

                        // Set the same way on pre-N devices, after the ACTION_VIEW intent is
                        // started.
                        App.myAppsViewModel.DownloadForAndroidStarted = true;
                    }

                }
                catch (System.Exception ex)
                {
                    // Failures while launching the installer are swallowed after success has
                    // already been reported.
                    bool isnet = CrossConnectivity.Current.IsConnected;
                }
            }
            catch (System.Exception ex)
            {
                if (OnFileDownloaded != null)
                {
                    // Reports failure for this download's own ID.
                    OnFileDownloaded(this, new DownloadEventArgs(false, downloadID));
                }

                client.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
                client.DownloadFileCompleted -= CompletedIndivisualApp;
            }
        }

        /// <summary>
        /// Handles the end of a DownloadFile_new transfer like Completed. On success it calls
        /// App.myAppsViewModel.AndroidUpdateAll after starting the installer.
        /// </summary>
        async void Completed_new(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // The client that finished, with its download's ID and file; another download may have
            // started since.
            var client = (System.Net.WebClient)sender;
            var (downloadID, downloadPath) = downloads[client];
            downloads.Remove(client);
            try
            {

                if (e.Error != null)
                {
                    if (OnFileDownloaded != null)
                    {
                        OnFileDownloaded(this, new DownloadEventArgs(false, downloadID));
                    }
                    // Error path: failure event and both handlers unhooked from this client.
                    client.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
                    client.DownloadFileCompleted -= Completed_new;
                    return;
                }

                if (e.Cancelled)
                {
                    client.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
                    client.DownloadFileCompleted -= Completed_new;

                    webClient = new System.Net.WebClient();
                    // The finished client is disposed and `webClient` is replaced by a fresh idle
                    // client.
                    client.Dispose();

                    return;
                }

                try
                {
                    if (OnFileDownloaded != null)
                    {
                        OnFileDownloaded(this, new DownloadEventArgs(true, downloadID));
                    }


                    client.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
                    client.DownloadFileCompleted -= Completed_new;

                    iPorgress = 0;
                    // Waits three seconds before building the intent, as Completed does.
                    await System.Threading.Tasks.Task.Delay(3000);
                    Java.IO.File toInstallAppFile = new Java.IO.File(downloadPath);


                    if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                    {
                        Android.Net.Uri apkURI = FileProvider.GetUriForFile(
                                                    Xamarin.Forms.Forms.Context,
                                                    Xamarin.Forms.Forms.Context.ApplicationContext.PackageName + ".fileprovider", toInstallAppFile);

                        Intent intent = new Intent(Intent.ActionInstallPackage);
                        intent.SetData(apkURI);
                        intent.SetFlags(ActivityFlags.GrantReadUriPermission);

                        Xamarin.Forms.Forms.Context.StartActivity(intent);
                        // Runs only when StartActivity did not throw. Otherwise the inner catch
                        // skips it.
                        App.myAppsViewModel.AndroidUpdateAll();
                    }

                    else
                    {
                        Intent promptInstall = new Intent(Intent.ActionView)
                            .SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(downloadPath)), "application/vnd.android.package-archive");
                        Xamarin.Forms.Forms.Context.StartActivity(promptInstall);
                        // Called the same way on pre-N devices, after the ACTION_VIEW intent is
                        // started.
                        App.myAppsViewModel.AndroidUpdateAll();
                    }

                }
                catch (System.Exception ex)
                {
                    // Failures while launching the installer are swallowed after success has
                    // already been reported.
                    bool isnet = CrossConnectivity.Current.IsConnected;
                }
            }
            catch (System.Exception ex)
            {
                if (OnFileDownloaded != null)
                {
                    // Reports failure for this download's own ID.
                    OnFileDownloaded(this, new DownloadEventArgs(false, downloadID));
                }

                client.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
                client.DownloadFileCompleted -= Completed_new;
            }
        }


        /// <summary>
        /// Cancels the client held in the static `webClient`, which is the most recently started
        /// one, then disposes it and stores a fresh client. Any exception is swallowed, for example
        /// when no download has been started yet and the field is null.
        /// </summary>
        public void CancelDownload()
        {
            try
            {
                webClient.CancelAsync();
                webClient.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
                // Only the Completed handler is removed here.
                webClient.DownloadFileCompleted -= Completed;
                webClient.Dispose();
                webClient = new System.Net.WebClient();
            }
            catch (System.Exception e1)
            {

            }
        }

        /// <summary>
        /// Turns byte counts into a rounded percentage and writes it as status text into every
        /// App.appUpdateStatus entry. It raises OnFileDownloadProgress for each entry whose text
        /// changed, but only at multiples of 5.
        /// </summary>
        void WebClient_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            try
            {
                // Going offline mid-transfer reports failure with the shared `ID` and unhooks the
                // handlers from `webClient`.
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    if (e.ProgressPercentage <= 100)
                    {
                        System.Console.WriteLine("########################################### Progress AppID  " + ID.ToString()+"   ##################################");
                        // With a known size, the percentage is computed from bytes. For example,
                        // 452,000 of 1,000,000 bytes gives 45.2, which rounds to 45. With
                        // TotalBytes 0, WebClient's own ProgressPercentage is used.
                        iPorgress = TotalBytes > 0 ? (int)System.Math.Round((double)(100 * e.BytesReceived) / TotalBytes) : e.ProgressPercentage;

                        // Only multiples of 5 pass, so each download produces at most 21 distinct
                        // updates.
                        if (iPorgress == 0 || iPorgress == 5 || iPorgress == 10 || iPorgress == 15 || iPorgress == 20 || iPorgress == 25 || iPorgress == 30 || iPorgress == 35 || iPorgress == 40 || iPorgress == 45 || iPorgress == 50 ||
                            iPorgress == 55 || iPorgress == 60 || iPorgress == 65 || iPorgress == 70 || iPorgress == 75 || iPorgress == 80 || iPorgress == 85 || iPorgress == 90 || iPorgress == 95 || iPorgress == 100)
                        {
                            // Every entry gets the same percentage, whatever entry the current
                            // download belongs to.
                            if (App.appUpdateStatus != null && App.appUpdateStatus.Count > 0)
                            {
                                for (int i = 0; i < App.appUpdateStatus.Count; i++)
                                {
                                    // Saved before the rewrite, so repeated callbacks at the same
                                    // percentage do not raise the event again.
                                    strCurrentProgress = App.appUpdateStatus[i].InstallStstus;

                                    // Entries not flagged UpdatedPushNotification choose between
                                    // "Updating" and "Installing" from App.isUpdate. Flagged
                                    // entries always show "Updating".
                                    if (!App.appUpdateStatus[i].UpdatedPushNotification)
                                    {
                                        if (App.isUpdate == true)
                                        {
                                            App.appUpdateStatus[i].InstallStstus = "Updating " + iPorgress.ToString() + "%";
                                        }
                                        else
                                        {
                                            App.appUpdateStatus[i].InstallStstus = "Installing " + iPorgress.ToString() + "%";
                                        }

                                        if (strCurrentProgress != App.appUpdateStatus[i].InstallStstus)
                                        {
                                            if (OnFileDownloadProgress != null)
                                            {
                                                // The event carries the entry's ID rather than the
                                                // download's ID.
                                                OnFileDownloadProgress(this, new DownloadProgressEventArgs(iPorgress, App.appUpdateStatus[i].ID));
                                            }
                                        }
                                    }

                                    else
                                    {
                                        App.appUpdateStatus[i].InstallStstus = "Updating " + iPorgress.ToString() + "%";

                                        if (strCurrentProgress != App.appUpdateStatus[i].InstallStstus)
                                        {
                                            if (OnFileDownloadProgress != null)
                                            {
                                                OnFileDownloadProgress(this, new DownloadProgressEventArgs(iPorgress, App.appUpdateStatus[i].ID));
                                            }
                                        }
                                    }
                                }
                            }

                        }

                    }
                }
                else
                {
                    if (OnFileDownloaded != null)
                    {
                        OnFileDownloaded(this, new DownloadEventArgs(false, ID));
                    }

                    // Unhooks from the client in `webClient`, which is the most recently started
                    // one and not necessarily the sender.
                    webClient.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
                    webClient.DownloadFileCompleted -= Completed;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception in the handler is reported as failure with the shared `ID`, and
                // the handlers are unhooked from `webClient`.
                if (OnFileDownloaded != null)
                {
                    OnFileDownloaded(this, new DownloadEventArgs(false, ID));
                }

                webClient.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
                webClient.DownloadFileCompleted -= Completed;
            }
        }

        /// <summary>
        /// This overload does not touch the network, the events or any field of the class.
        /// </summary>
        public System.Threading.Tasks.Task DownloadFile(string url)
        {
            return new System.Threading.Tasks.Task(null);
        }
    }
}
