/*
 * A WPF launcher window that patches the game client, then logs in and starts it. On startup it
 * builds its URLs from the application settings and compares the saved patch number with the
 * number the server reports. If it is behind, it downloads and extracts each missing patch one at
 * a time, saves the new number, and checks again, until the two numbers match. Only then does it
 * enable login. A successful login starts the game executable with a server-issued token and
 * closes the launcher.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Reflection;
using System.Diagnostics;

namespace Ravenous_Online
{
    /// <summary>
    /// Interaction logic for RavenousOnline.xaml
    /// </summary>
    public partial class RavenousOnline : Window
    {
        //Variables

        private WebClient Client;
        /// <summary>
        /// Base directory of the application, used for patch archives, the error log and the
        /// executable path.
        /// </summary>
        private string Path;
        private string BaseURL;
        private string RegisterURL;
        private string LoginURL;
        private string PatchesURL;
        private string PatchVersionFile;
        /// <summary>
        /// Copy of the saved setting, reloaded on every CheckVersion call; the download, extract
        /// and delete steps all refer to patch ClientPatchNo + 1.
        /// </summary>
        private int ClientPatchNo;
        private int ServerPatchNo;
        
        private string ServerIP;
        private string ExecutableName;
        private string StoreURL;

        /////////

        public RavenousOnline()
        {
            this.InitializeComponent();
            // Must run before CheckVersion, because it creates Client and the URLs that
            // CheckVersion uses.
            Initialize();
            CheckVersion();
        }

        private void background_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void CheckLogin(string Username,string Password)
        {
            // The request is synchronous on the UI thread, so the button stays disabled until a
            // response or an error arrives.
            this.ok.IsEnabled = false;
            try
            {
                string data = Client.DownloadString(LoginURL + "?username=" + Uri.EscapeDataString(Username) + "&password=" + Uri.EscapeDataString(Password));
               
                // An empty response makes data[0] throw, which goes to the catch block, logs the
                // error and exits.
                switch(data[0])
                {
                    case '#':

                        MessageBox.Show(data, "Error");
                        break;

                    case '=':

                        // For a response of "=abc", Split gives ["", "abc"], so Parse[1] is "abc".
                        // A token that itself contains '=' is cut at that character.
                        string[] Parse = data.Split('=');
                        Process P = new Process();

                        P.StartInfo.FileName = ExecutableName;
                        P.StartInfo.Arguments = "-osk_server " + ServerIP + " -osk_token " + Parse[1] + " -osk_store " + StoreURL;
                        P.StartInfo.UseShellExecute = false;

                        P.Start();

                        Environment.Exit(1);

                        break;

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error has occured,please contact the staff", "Error");
                File.AppendAllText(Path + "Errorlog.txt","[" + DateTime.Now + "]" + "[Login]" + ex.Message + "\r\n");
                Environment.Exit(1);
            }
            // Reached when the response starts with neither '#' nor '=', so the user can try
            // again.
            this.ok.IsEnabled = true;
        }

        private void CheckVersion()
        {
            // Both buttons stay disabled until the loop reaches the server's patch number.
            this.ok.IsEnabled = false;
            this.repatch.IsEnabled = false;

            bytes.Content = null;
            delim.Content = null;
            totalBytes.Content = null;
            ClientPatchNo = Properties.Settings.Default.ClientPatchNo;
            try
            {
                // A non-numeric or failed response throws, is logged under [CheckVersion], and
                // ends the process.
                ServerPatchNo = Convert.ToInt32(Client.DownloadString(PatchVersionFile));
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error has occured,please contact the staff", "Error");
                File.AppendAllText(Path + "Errorlog.txt", "[" + DateTime.Now + "]" + "[CheckVersion]" + ex.Message + "\r\n");
                Environment.Exit(1);
            }

            // Example: saved 2, server 4 downloads Patch3, then on completion Patch4, then reaches
            // the else branch.
            if (ClientPatchNo < ServerPatchNo)
            {
                // The slash sits between the received and total labels only while a download runs.
                delim.Content = "/";
                DownloadPatch(ClientPatchNo + 1);
            }
            else
            {
                this.statusBox.AppendText("\r\nYou have the latest version ! \r\n");
                this.ok.IsEnabled = true;
                this.repatch.IsEnabled = true;
            }
        }

        private void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            this.progressBar.Value = e.ProgressPercentage;

            // Shown in kilobytes by integer division. An unknown total is reported as -1, which
            // divides to 0.
            bytes.Content = e.BytesReceived/1024;
            totalBytes.Content = e.TotalBytesToReceive/1024;
        }

        private void DownloadPatch(int PatchID)
        {
            try
            {
                // PatchID is always passed as ClientPatchNo + 1, so the text and the file name
                // match.
                this.statusBox.AppendText("\r\nDownloading Patch" + (ClientPatchNo + 1) + "...");
                // Returns at once; the rest of the patch step continues in
                // WebClient_DownloadFileCompleted.
                Client.DownloadFileAsync(new Uri(PatchesURL + "Patch"+ PatchID + ".zip"), Path + "Patch"+ PatchID + ".zip");
            }
            catch(Exception ex)
            {
                MessageBox.Show("An error has occured,please contact the staff", "Error");
                File.AppendAllText(Path + "Errorlog.txt", "[" + DateTime.Now + "]" + "[DownloadPatch]" + ex.Message + "\r\n");
                Environment.Exit(1);
            }
        }

        private void exit_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Environment.Exit(1);
        }

        private void ExtractPatch()
        {
           
            try
            {
                // The trailing separator keeps a sibling folder whose name starts with the same
                // text from passing the prefix check below.
                string basePath = System.IO.Path.GetFullPath(Path);
                if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    basePath += System.IO.Path.DirectorySeparatorChar;

                using (ZipArchive archive = ZipFile.OpenRead(Path + "Patch" + (ClientPatchNo + 1) + ".zip"))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        // Entries with an empty Name are folder entries, with nothing to write.
                        if (entry.Name.Length == 0)
                            continue;

                        string destination = System.IO.Path.GetFullPath(System.IO.Path.Combine(Path, entry.FullName));
                        // Entries whose resolved path falls outside the base directory are
                        // skipped.
                        if (!destination.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                            continue;

                        // Creates the entry's parent folders before writing a file that sits
                        // inside a subfolder.
                        if (!Directory.Exists(entry.Name) && entry.FullName.Contains("/"))
                            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(destination));

                        // Overwrites existing files, so a patch replaces the current game files.
                        entry.ExtractToFile(destination, true);
                    }
                }

                this.statusBox.AppendText("Extracting Patch" + (ClientPatchNo + 1) + "...");
            }
            catch(Exception ex)
            {
                MessageBox.Show("An error has occured,please contact the staff", "Error");
                File.AppendAllText(Path + "Errorlog.txt", "[" + DateTime.Now + "]" + "[ZipArhive]" + ex.Message + "\r\n");
                Environment.Exit(1);
            }
        }

        private void homepage_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("http://community.example/forums");
        }

        private void Initialize()
        {
            Client = new WebClient();
            // The same WebClient serves string and file downloads, and its busy state gates login.
            Client.DownloadFileCompleted += new AsyncCompletedEventHandler(WebClient_DownloadFileCompleted);
            Client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(Client_DownloadProgressChanged);
          
            Path = AppDomain.CurrentDomain.BaseDirectory;
            BaseURL = Properties.Settings.Default.ServerURL + "Launcher/";
            RegisterURL = Properties.Settings.Default.ServerURL + "Register.php";
            LoginURL = BaseURL + "Login.php";
            PatchesURL = BaseURL + "Patches/";
            PatchVersionFile = BaseURL + Properties.Settings.Default.PatchVersionFile;
            ServerIP = Properties.Settings.Default.ServerIP;
            ExecutableName = Path + Properties.Settings.Default.ExecutableName;
            StoreURL = Properties.Settings.Default.StoreURL;

            this.background.Source = LoadImage("background.png");
            this.statusBox.IsEnabled = false;
        }

        //https://stackoverflow.com/questions/588199/how-do-you-load-embedded-bitmaps-from-xaml-with-pack-syntax
        private BitmapImage LoadImage(string filename)
        {
            return new BitmapImage(new Uri("pack://application:,,,/" +
                         Assembly.GetCallingAssembly().GetName().Name +
                         ";component/Images/" + filename, UriKind.RelativeOrAbsolute));
        }

        private void ok_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CheckVersion();
            // If CheckVersion started a patch download, the client is busy and login is skipped
            // for this click.
            if (!Client.IsBusy)
                CheckLogin(this.usernameBox.Text, this.passwordBox.Password);
        }

        private void repatch_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // With the number reset to 0, CheckVersion downloads and applies every patch again,
            // starting from Patch1.
            Properties.Settings.Default.ClientPatchNo = 0;
            Properties.Settings.Default.Save();
            CheckVersion();
        }

        private void signup_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start(RegisterURL);
        }

        private void statusBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.statusBox.ScrollToEnd();
        }

        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Environment.Exit does not return, so a failed download never reaches the extraction.
            if (e.Error != null)
            {
                MessageBox.Show("An error has occured,please contact the staff", "Error");
                File.AppendAllText(Path + "Errorlog.txt", "[" + DateTime.Now + "]" + "[DownloadPatch]" + e.Error.Message + "\r\n");
                Environment.Exit(1);
            }
            ExtractPatch();
            // The archive name still uses the old number, because ClientPatchNo is only refreshed
            // by the CheckVersion call below.
            File.Delete(Path + "Patch" + (ClientPatchNo + 1) + ".zip");

            // The number is saved before CheckVersion reloads it, which advances the loop to the
            // next patch.
            Properties.Settings.Default.ClientPatchNo = Properties.Settings.Default.ClientPatchNo + 1;
            Properties.Settings.Default.Save();
            this.progressBar.Value = 0;
            CheckVersion();
        }
    }
}
