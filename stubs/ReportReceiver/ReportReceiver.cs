// Stand-in for the game's report server (the levelupload.php that UIReportLog posts its crash and hang reports to):
// an HTTP listener on this machine that takes each multipart post, keeps its fields and files, and answers "ok".
// Run alone (dotnet run --project stubs/ReportReceiver [port] [folder]) it writes each post to a numbered folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public class ReportReceiver : IDisposable
{
    public const int DefaultPort = 8642;

    // A post: its fields by name, each with its bytes and its file name (null for a plain field)
    public class Post
    {
        public readonly Dictionary<string, byte[]> fields = new Dictionary<string, byte[]>();
        public readonly Dictionary<string, string> fileNames = new Dictionary<string, string>();

        public string Text(string name)
        {
            byte[] value;
            return fields.TryGetValue(name, out value) ? Encoding.UTF8.GetString(value) : null;
        }
    }

    readonly HttpListener listener = new HttpListener();
    readonly List<Post> posts = new List<Post>();
    public readonly string Url;
    public event Action<Post> Received;

    public ReportReceiver(int port)
    {
        Url = "http://127.0.0.1:" + port + "/levelupload.php";
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(Listen) { IsBackground = true }.Start();
    }

    public List<Post> Posts
    {
        get
        {
            lock (posts)
            {
                return new List<Post>(posts);
            }
        }
    }

    void Listen()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (HttpListenerException)
            {
                return;
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            MemoryStream body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            Post post = Parse(context.Request.ContentType ?? "", body.ToArray());
            byte[] answer = Encoding.UTF8.GetBytes("ok");
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
            lock (posts)
            {
                posts.Add(post);
            }
            if (Received != null)
            {
                Received(post);
            }
        }
    }

    // multipart/form-data: parts split by the boundary, each with its headers, a blank line and its bytes; without
    // files the form comes url-encoded
    static Post Parse(string contentType, byte[] body)
    {
        Post post = new Post();
        int b = contentType.IndexOf("boundary=", StringComparison.Ordinal);
        if (b < 0)
        {
            foreach (string pair in Encoding.UTF8.GetString(body).Split('&'))
            {
                string[] nameValue = pair.Split('=');
                if (nameValue.Length == 2)
                {
                    post.fields[Uri.UnescapeDataString(nameValue[0])] = Encoding.UTF8.GetBytes(Uri.UnescapeDataString(nameValue[1].Replace('+', ' ')));
                    post.fileNames[Uri.UnescapeDataString(nameValue[0])] = null;
                }
            }
            return post;
        }
        byte[] boundary = Encoding.ASCII.GetBytes("--" + contentType.Substring(b + 9).Trim('"', ' '));
        int start = IndexOf(body, boundary, 0);
        while (start >= 0)
        {
            int headersStart = start + boundary.Length + 2;
            int headersEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), headersStart);
            int next = IndexOf(body, boundary, headersStart);
            if (headersEnd < 0 || next < 0)
            {
                break;
            }
            string headers = Encoding.UTF8.GetString(body, headersStart, headersEnd - headersStart);
            string name = Attribute(headers, "name");
            if (name != null)
            {
                byte[] value = new byte[next - 2 - (headersEnd + 4)];
                Array.Copy(body, headersEnd + 4, value, 0, value.Length);
                post.fields[name] = value;
                post.fileNames[name] = Attribute(headers, "filename");
            }
            start = next;
        }
        return post;
    }

    static string Attribute(string headers, string attribute)
    {
        string key = " " + attribute + "=\"";
        int i = headers.IndexOf(key, StringComparison.Ordinal);
        if (i < 0)
        {
            key = ";" + attribute + "=\"";
            i = headers.IndexOf(key, StringComparison.Ordinal);
        }
        if (i < 0)
        {
            return null;
        }
        int end = headers.IndexOf('"', i + key.Length);
        return headers.Substring(i + key.Length, end - i - key.Length);
    }

    static int IndexOf(byte[] data, byte[] pattern, int from)
    {
        for (int i = from; i <= data.Length - pattern.Length; i++)
        {
            int j = 0;
            while (j < pattern.Length && data[i + j] == pattern[j])
            {
                j++;
            }
            if (j == pattern.Length)
            {
                return i;
            }
        }
        return -1;
    }

    public void Dispose()
    {
        listener.Close();
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
        string folder = args.Length > 1 ? args[1] : "reports";
        int count = 0;
        using (ReportReceiver receiver = new ReportReceiver(port))
        {
            receiver.Received += post =>
            {
                string dir = Path.Combine(folder, (Interlocked.Increment(ref count)).ToString("000"));
                Directory.CreateDirectory(dir);
                foreach (KeyValuePair<string, byte[]> field in post.fields)
                {
                    File.WriteAllBytes(Path.Combine(dir, field.Key), field.Value);
                }
                Console.WriteLine("report " + dir + ": " + post.Text("reason") + ", " + string.Join(", ", post.fields.Keys));
            };
            Console.WriteLine("taking reports at " + receiver.Url + " into " + Path.GetFullPath(folder));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
