/*
 * Identifies the machine, asks a remote license endpoint about it, and turns the reply into a
 * username, a status and a day count that callers read after an event fires. CheckLicense(bool)
 * builds three device identifiers and sends them with the app version as query parameters. On
 * completion it parses the text after the last '>' through the private CheckLicense(string). The
 * same flag picks which event is raised, so a caller can tell a first check from a refresh.
 * UpdateName reuses deviceID, so it depends on CheckLicense having run first, and unreadable or
 * unknown replies end the application.
 */
using DeviceId;
using DeviceId.Encoders;
using DeviceId.Formatters;
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace Preflop_Mage
{
    public partial class LicenseManager
    {
        public event EventHandler LicenseConfirmed;

        public event EventHandler LicenseUpdated;

        public event EventHandler NameUpdated;

        /// <summary>
        /// Set to "Error" or "Success" once a request completes; it reflects only whether the
        /// download worked, not the license result.
        /// </summary>
        public string State { get; private set; }

        public string deviceID;

        public string username;

        public string status;

        public string error;

        public int daysRemaining;

        public LicenseManager()
        {
        }

        /// <summary>
        /// The update flag selects LicenseUpdated over LicenseConfirmed. Either event is raised on
        /// both outcomes, after State and the parsed fields are set, so handlers can read them.
        /// </summary>
        public void CheckLicense(bool update = false)
        {
            WebClient webClient = new WebClient();
            string idOld = GetDeviceIDOld();
            string idNew = GetDeviceIDNew();
            string plainID = GetPlainID();
            // Only the processor and motherboard identifier is kept; it is what UpdateName sends
            // and what GetInfoString shows.
            this.deviceID = idNew;
            webClient.Encoding = Encoding.UTF8;
            // Runs when the asynchronous download completes; on error the license fields keep
            // their previous values and only error is filled.
            webClient.DownloadStringCompleted += (_sender, args) =>
            {
                if (args.Error != null)
                {
                    this.State = "Error";
                    this.error = args.Error.ToString();
                    if (!update)
                    {
                        this.LicenseConfirmed(this, null);
                    }
                    else
                    {
                        this.LicenseUpdated(this, null);
                    }
                }
                else
                {
                    this.State = "Success";
                    if (!update)
                    {
                        // Keeps only the text after the last '>', so any markup before the answer
                        // is dropped; for "<br>bob:Trial:5" the parsed part is "bob:Trial:5".
                        // Parsing happens before the event so handlers see the new status.
                        CheckLicense(args.Result.Split('>').Last());
                        this.LicenseConfirmed(this, null);
                    }
                    else
                    {
                        CheckLicense(args.Result.Split('>').Last());
                        this.LicenseUpdated(this, null);
                    }
                }
            };
            webClient.DownloadStringAsync(new Uri("http://www.license-server.example/checkuser4.php/?id=" + idOld + "&id2=" + idNew + "&version=" + MainForm.version + "&plainID=" + plainID));
        }

        /// <summary>
        /// Sends the new name for the current deviceID; the local username changes only when the
        /// request succeeds, and NameUpdated fires after it.
        /// </summary>
        public void UpdateName(string name)
        {
            WebClient webClient = new WebClient();
            webClient.Encoding = Encoding.UTF8;
            webClient.DownloadStringCompleted += (_sender, args) =>
            {
                if (args.Error != null)
                {
                    MainForm.Log(args.Error.ToString());
                    MessageBox.Show("There was a problem connecting to database. Please try again later.");
                }
                else
                {
                    this.username = name;
                    this.NameUpdated(this, null);
                }
            };
            // The name is escaped so spaces or '&' cannot split the query string; a null name is
            // sent as empty.
            webClient.DownloadStringAsync(new Uri("http://www.license-server.example/renameuser2.php/?id=" + deviceID + "&name=" + Uri.EscapeDataString(name ?? string.Empty)));
        }

        /// <summary>
        /// Builds an identifier from the machine name and the MAC addresses, wireless adapters
        /// included, using the library's default formatting.
        /// </summary>
        private string GetDeviceIDOld()
        {
            DeviceIdBuilder builder = new DeviceIdBuilder()
                .AddMachineName()
                .AddMacAddress(excludeWireless: false);

            return builder.ToString();
        }

        private string GetDeviceIDNew()
        {
            DeviceIdBuilder builder = new DeviceIdBuilder()
                .OnWindows(windows => windows.AddProcessorId().AddMotherboardSerialNumber());

            return builder.ToString();
        }

        /// <summary>
        /// Uses the same components as GetDeviceIDOld but formats them with the plain-text encoder,
        /// so the component values are sent readable rather than encoded.
        /// </summary>
        private string GetPlainID()
        {
            DeviceIdBuilder builder = new DeviceIdBuilder()
                .AddMachineName()
                .AddMacAddress(excludeWireless: false)
                .UseFormatter(new StringDeviceIdFormatter(new PlainTextDeviceIdComponentEncoder()));

            return builder.ToString();
        }

        /// <summary>
        /// Accepts a single token: "Free", "Error", or "name:Type[:days]". A reply containing a
        /// space, an unknown type or another number of parts is logged, shown as a message and ends
        /// the application through Application.Exit.
        /// </summary>
        private void CheckLicense(string result)
        {
            result = result.Trim();
            if (result.Split(new char[] { ' ' }).Length > 1)
            {
                MainForm.Log("Unknown license format: " + result);
                MessageBox.Show("Could not check your license. Please try again later.");
                Application.Exit();
                return;
            }
            // A bare "Free" sets only status; username keeps its previous value.
            if (result == "Free")
            {
                status = "Free";
                return;
            }
            if (result == "Error")
            {
                MainForm.Log("Server side error");
                MessageBox.Show("Could not check your license. Please try again later.");
                Application.Exit();
                return;
            }
            string[] array = result.Split(new char[] { ':' });
            // Two or three colon-separated parts are accepted; for "bob:Premium:30" username
            // becomes "bob", status "Premium" and daysRemaining 30. Types with a day count read
            // array[2], while Expired, VIP and Free ignore it.
            if (array.Length == 3 || array.Length == 2)
            {
                username = array[0];
                if (array[1] == "Premium")
                {
                    status = "Premium";
                    daysRemaining = Int32.Parse(array[2]);
                    return;
                }
                if (array[1] == "Elite")
                {
                    status = "Elite";
                    daysRemaining = Int32.Parse(array[2]);
                    return;
                }
                if (array[1] == "Rookie")
                {
                    status = "Rookie";
                    daysRemaining = Int32.Parse(array[2]);
                    return;
                }
                if (array[1] == "Expired")
                {
                    status = "Expired";
                    return;
                }
                if (array[1] == "Trial")
                {
                    status = "Trial";
                    daysRemaining = Int32.Parse(array[2]);
                    return;
                }
                if (array[1] == "VIP")
                {
                    status = "VIP";
                    return;
                }
                if (array[1] == "Free")
                {
                    status = "Free";
                    return;
                }
                MainForm.Log("Unknown license type: " + array[1]);
                MessageBox.Show("Could not check your license. Please try again later.");
                Application.Exit();
                return;
            }
            MainForm.Log("Unknown license format: " + result);
            MessageBox.Show("Could not check your license. Please try again later.");
            Application.Exit();
        }

        /// <summary>
        /// Builds a three-line summary: the holder, the status with remaining days for the timed
        /// types, and the first 12 characters of deviceID.
        /// </summary>
        public string GetInfoString()
        {
            string text = "License holder: ";
            string arg = deviceID.Substring(0, 12);
            // A username of "X" is shown as "Free" instead.
            if (this.username != "X")
            {
                text += this.username;
            }
            else
            {
                text += "Free";
            }
            text = text + "\nStatus: " + this.status;
            if (this.status == "Premium" || this.status == "Trial" || this.status == "Elite" || this.status == "Rookie")
            {
                text = text + " - " + daysRemaining.ToString() + " days remaining";
            }
            return text + "\nID: " + arg;
        }
    }
}
