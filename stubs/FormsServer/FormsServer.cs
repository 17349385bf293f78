// Stand-in for Google Forms, which can't be reached here: serves one form, rendered from a plain JSON
// definition, on 127.0.0.1 only, and records the responses posted to it.
//   dotnet run --project stubs/FormsServer -- DEFINITION.json PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace FormsStandIn
{
    public class FormDefinition
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public List<QuestionDefinition> Questions { get; set; } = new List<QuestionDefinition>();
    }

    public class QuestionDefinition
    {
        public string Text { get; set; }
        /// <summary>multipleChoice, checkboxes or shortAnswer.</summary>
        public string Kind { get; set; }
        public List<string> Options { get; set; } = new List<string>();
        public bool Other { get; set; }
    }

    public class FormsServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly FormDefinition form;

        /// <summary>Each posted response: its url-encoded fields in order, repeated keys kept.</summary>
        public List<List<KeyValuePair<string, string>>> Responses { get; } = new List<List<KeyValuePair<string, string>>>();
        public string BaseAddress { get; }
        public string ViewFormUrl => BaseAddress + "/forms/d/e/" + form.Id + "/viewform";

        /// <summary>Port 0 takes a free port.</summary>
        public FormsServer(string definitionPath, int port)
        {
            form = JsonSerializer.Deserialize<FormDefinition>(File.ReadAllText(definitionPath), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseAddress = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseAddress + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public static void Main(string[] args)
        {
            using var server = new FormsServer(args[0], int.Parse(args[1]));
            Console.WriteLine("Serving the form at " + server.ViewFormUrl);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Dispose() => listener.Close();

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                string formPath = "/forms/d/e/" + form.Id + "/";
                string path = context.Request.Url.AbsolutePath;
                string body;
                // Only this form's viewform and formResponse paths and the root are served; any
                // other path, another form id included, gets 404.
                if (context.Request.HttpMethod == "GET" && path == formPath + "viewform")
                {
                    body = Page();
                }
                else if (context.Request.HttpMethod == "GET" && path == "/")
                {
                    body = "<html><body><a href=\"" + ViewFormUrl + "\">" + WebUtility.HtmlEncode(form.Title) + "</a></body></html>";
                }
                else if (context.Request.HttpMethod == "POST" && path == formPath + "formResponse")
                {
                    // Any posted body is recorded, with no check against the form's questions,
                    // whereas the hosted service refuses a submission that lacks a required
                    // answer.
                    Record(new StreamReader(context.Request.InputStream).ReadToEnd());
                    body = "<html><body>Your response has been recorded.</body></html>";
                }
                else
                {
                    context.Response.StatusCode = 404;
                    body = "Not found";
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "text/html; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        void Record(string encodedFields)
        {
            var fields = encodedFields.Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(field => field.Split('=', 2))
                .Select(pair => new KeyValuePair<string, string>(WebUtility.UrlDecode(pair[0]), WebUtility.UrlDecode(pair.Length > 1 ? pair[1] : "")))
                .ToList();
            lock (Responses)
            {
                Responses.Add(fields);
            }
            Console.WriteLine("Response " + Responses.Count + ":");
            fields.ForEach(field => Console.WriteLine(field.Key + "=" + field.Value));
        }

        /// <summary>
        /// The form page as the project's parser reads one: a viewform link in a content attribute,
        /// the response address in the form's action, and per question one div whose escaped
        /// data-params hold its text, its type code and its entry with the options (an Other option
        /// is an empty one), and the entry code once in a hidden input.
        /// </summary>
        string Page()
        {
            string address = BaseAddress + "/forms/d/e/" + form.Id;
            var page = new StringBuilder();
            page.Append("<!DOCTYPE html>\n<html><head><title>" + WebUtility.HtmlEncode(form.Title) + "</title>\n");
            page.Append("<meta property=\"og:url\" content=\"" + address + "/viewform?usp=embed_facebook\">\n</head><body>\n");
            page.Append("<form action=\"" + address + "/formResponse\" method=\"POST\">\n");
            for (int i = 0; i < form.Questions.Count; i++)
            {
                QuestionDefinition question = form.Questions[i];
                // Equal-length entry numbers never contain one another, nor the short numbers beside them.
                int entry = 700000000 + 13579 * (i + 1);
                int typeCode = question.Kind == "multipleChoice" ? 2 : question.Kind == "checkboxes" ? 4 : 0;
                IEnumerable<string> options = question.Options.Select(o => "[\"" + o + "\",null,null,null,0]");
                if (question.Other)
                {
                    options = options.Append("[\"\",null,null,null,1]");
                }
                string answers = typeCode == 0 ? "null,0" : "[" + string.Join(",", options) + "]";
                string data = "%.@.[\"" + question.Text + "\",null," + typeCode + ",[[" + entry + "," + answers + "]]]";
                page.Append("<div jsmodel=\"question\" data-params=\"" + WebUtility.HtmlEncode(data) + "\">"
                    + WebUtility.HtmlEncode(question.Text) + "</div>\n");
                page.Append("<input type=\"hidden\" name=\"entry." + entry + "\">\n");
            }
            page.Append("<input type=\"submit\" value=\"Submit\">\n</form></body></html>\n");
            return page.ToString();
        }
    }
}
