// Stand-in for the PowerPoint-to-video conversion web service that 006's client (PowerPointToWmvServiceClient)
// calls: the same SOAP contract over basicHttpBinding, an HTTP folder for the upload and the download, and a real
// conversion of the uploaded presentation: LibreOffice (headless) prints it to PDF, pdftoppm makes an image of each
// slide, ffmpeg a WMV video showing each slide for SecondsPerSlide seconds. Jobs live in memory and in a temp folder.
// The service contract is restated here rather than taken from 006: the server runs as a separate process.
// Settings (its .exe.config): PowerPointToWmvService (the service address), PowerPointToWmvService.SecondsPerSlide.
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace PowerPointToWmvService
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Quabetro.Web")]
    public enum ConversionStatus
    {
        [EnumMember] Pending,
        [EnumMember] Processing,
        [EnumMember] Done,
        [EnumMember] Error
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Quabetro.Web")]
    public class Manifest
    {
        [DataMember] public Guid Token { get; set; }
        [DataMember] public Uri UploadUri { get; set; }
    }

    [ServiceContract(Namespace = "http://www.galtetec.com/ns/2011/07/29/webservices/PowerPointToWmvService_1")]
    public interface IPowerPointToWmvService
    {
        [OperationContract] Manifest EnlistConversion(string machineKey);
        [OperationContract] ConversionStatus GetConversionStatus(Guid token);
        [OperationContract] Uri GetDownloadUri(Guid token);
        [OperationContract] void Downloaded(Guid token);
        [OperationContract(IsOneWay = true)] void AbortConversion(Guid token);
    }

    internal class Job
    {
        public string Folder;
        public string Video;
        public volatile ConversionStatus Status;
        public volatile bool Aborted;
        public Process Process;
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ConversionServer : IPowerPointToWmvService, IDisposable
    {
        private readonly ConcurrentDictionary<Guid, Job> _jobs = new ConcurrentDictionary<Guid, Job>();
        private readonly ServiceHost _host;
        private readonly HttpListener _files = new HttpListener();
        private readonly Uri _filesUri;
        private readonly int _secondsPerSlide;

        public ConversionServer(Uri address, int secondsPerSlide)
        {
            _secondsPerSlide = secondsPerSlide;
            _filesUri = new Uri(address, "files/");
            _host = new ServiceHost(this);
            _host.AddServiceEndpoint(typeof(IPowerPointToWmvService), new BasicHttpBinding { HostNameComparisonMode = HostNameComparisonMode.Exact }, address);
            _host.Open();
            _files.Prefixes.Add(_filesUri.ToString());
            _files.Start();
            new Thread(ServeFiles) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Serves at the PowerPointToWmvService address of the settings (as the client's), its files beside it, until
        /// ended; says so on its output once it listens
        /// </summary>
        public static void Main()
        {
            var address = ConfigurationManager.AppSettings["PowerPointToWmvService"];
            using (new ConversionServer(new Uri(address), int.Parse(ConfigurationManager.AppSettings["PowerPointToWmvService.SecondsPerSlide"])))
            {
                Console.WriteLine("Listening at " + address);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public Manifest EnlistConversion(string machineKey)
        {
            var token = Guid.NewGuid();
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "PowerPointToWmvService", token.ToString())).FullName;
            _jobs[token] = new Job { Folder = folder, Video = Path.Combine(folder, token + ".wmv") };
            return new Manifest { Token = token, UploadUri = new Uri(_filesUri, token.ToString()) };
        }

        public ConversionStatus GetConversionStatus(Guid token)
        {
            Job job;
            return _jobs.TryGetValue(token, out job) ? job.Status : ConversionStatus.Error;
        }

        public Uri GetDownloadUri(Guid token)
        {
            return new Uri(_filesUri, token + ".wmv");
        }

        public void Downloaded(Guid token)
        {
            Remove(token);
        }

        public void AbortConversion(Guid token)
        {
            Remove(token);
        }

        private void Remove(Guid token)
        {
            Job job;
            if (!_jobs.TryRemove(token, out job))
                return;
            job.Aborted = true;
            lock (job)
            {
                if (job.Process != null && !job.Process.HasExited)
                    job.Process.Kill();
            }
            DeleteFolder(job);
        }

        private static void DeleteFolder(Job job)
        {
            try { Directory.Delete(job.Folder, true); }
            catch (IOException) { }
        }

        /// <summary>
        /// POST (or PUT) files/{token}: the presentation, once, as WebClient.UploadFile sends it; GET files/{token}.wmv: the video
        /// </summary>
        private void ServeFiles()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = _files.GetContext(); }
                catch (Exception) { return; }
                Task.Run(() => ServeFile(context));
            }
        }

        private void ServeFile(HttpListenerContext context)
        {
            using (var response = context.Response)
            {
                var name = context.Request.Url.Segments.Last();
                Guid token;
                Job job;
                if (!Guid.TryParse(Path.GetFileNameWithoutExtension(name), out token) || !_jobs.TryGetValue(token, out job))
                    response.StatusCode = 404;
                else if (context.Request.HttpMethod == "GET" && job.Status == ConversionStatus.Done && name == Path.GetFileName(job.Video))
                    using (var video = File.OpenRead(job.Video))
                        video.CopyTo(response.OutputStream);
                else if (context.Request.HttpMethod != "GET" && job.Status == ConversionStatus.Pending && name == token.ToString())
                {
                    var presentation = SaveUpload(context.Request, job.Folder);
                    job.Status = ConversionStatus.Processing;
                    Task.Run(() => Convert(job, presentation));
                }
                else
                    response.StatusCode = 409;
            }
        }

        /// <summary>
        /// A multipart form (one part: its headers naming the file, a blank line, the bytes, the closing boundary) or the bare file
        /// </summary>
        private static string SaveUpload(HttpListenerRequest request, string folder)
        {
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            var fileName = "presentation.pptx";
            int start = 0, end = body.Length;
            var boundary = Regex.Match(request.ContentType ?? "", "^multipart/form-data;.*boundary=\"?([^\";]+)");
            if (boundary.Success)
            {
                var text = Encoding.GetEncoding(28591).GetString(body);
                start = text.IndexOf("\r\n\r\n", StringComparison.Ordinal) + 4;
                end = text.LastIndexOf("\r\n--" + boundary.Groups[1].Value, StringComparison.Ordinal);
                var name = Regex.Match(text.Substring(0, start), "filename=\"([^\"]+)\"");
                if (name.Success)
                    fileName = Path.GetFileName(name.Groups[1].Value);
            }
            var path = Path.Combine(folder, fileName);
            using (var file = File.Create(path))
                file.Write(body, start, end - start);
            return path;
        }

        private void Convert(Job job, string presentation)
        {
            try
            {
                Run(job, "soffice", string.Format("-env:UserInstallation=file://{0}/profile --headless --convert-to pdf --outdir \"{0}\" \"{1}\"", job.Folder, presentation));
                Run(job, "pdftoppm", string.Format("-png -scale-to-x 1280 -scale-to-y 720 \"{0}\" \"{1}/slide\"", Path.ChangeExtension(presentation, ".pdf"), job.Folder));
                Run(job, "ffmpeg", string.Format("-y -loglevel error -framerate 1/{0} -pattern_type glob -i \"{1}/slide-*.png\" -vf fps=25,format=yuv420p -c:v wmv2 -b:v 2M \"{2}\"", _secondsPerSlide, job.Folder, job.Video));
                job.Status = ConversionStatus.Done;
            }
            catch (Exception)
            {
                job.Status = ConversionStatus.Error;
            }
            if (job.Aborted)
                DeleteFolder(job);
        }

        private static void Run(Job job, string program, string arguments)
        {
            Process process;
            lock (job)
            {
                if (job.Aborted)
                    throw new OperationCanceledException();
                process = job.Process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            }
            process.StandardError.ReadToEndAsync();
            process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode != 0 || job.Aborted)
                throw new InvalidOperationException(program + " failed");
        }

        public void Dispose()
        {
            _files.Close();
            _host.Close();
        }
    }
}
