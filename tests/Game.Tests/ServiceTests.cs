// The game's own HTTP clients against local servers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ServiceTests
{
    /// <summary>
    /// The blob server keeps no containers between runs, and AzureBridge only puts blobs: the save container is made as
    /// the storage account's owner would, with a SharedKey-signed request.
    /// </summary>
    static void CreateSaveContainer()
    {
        // x-ms-date must be an RFC 1123 date, and the invariant culture keeps the day and month
        // names in English.
        string date = DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture);
        string path = "/" + AzureStorageConstants.Account + "/" + AzureStorageConstants.container;
        // The signed string is the verb, then the empty standard header fields, then the x-ms
        // headers sorted by name, then the account-and-container resource with its restype
        // parameter; it must match the request built below exactly.
        string toSign = "PUT\n\n\n\n\n\n\n\n\n\n\n\nx-ms-date:" + date + "\nx-ms-version:2009-09-19\n" + path + "\nrestype:container";
        var request = (HttpWebRequest)WebRequest.Create(AzureStorageConstants.BlobEndPoint + AzureStorageConstants.container + "?restype=container");
        request.Method = "PUT";
        request.ContentLength = 0;
        request.Headers.Add("x-ms-date", date);
        request.Headers.Add("x-ms-version", "2009-09-19");
        // The Authorization value is the Base64 HMAC-SHA256 of that string under the account key.
        using (var hmac = new HMACSHA256(AzureStorageConstants.Key))
            request.Headers.Add("Authorization", "SharedKey " + AzureStorageConstants.Account + ":" + Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(toSign))));
        try
        {
            request.GetResponse().Dispose();
        }
        catch (WebException e) when ((e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Conflict)
        {
        }
    }

    [Fact]
    public void AzureBridge_PutsABlobAndGetsItBack()
    {
        var proxy = WebRequest.DefaultWebProxy;
        // The default proxy is static, so AzureBridge's requests are routed to the local blob
        // server on port 10000, and it is put back in finally so other tests are not affected.
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:10000");
        try
        {
            CreateSaveContainer();
            Play.Launch();
            var bridge = new GameObject("Azure").AddComponent<AzureBridge>();
            // A new name on each run keeps the test from reading a blob left over from an earlier
            // run.
            string name = "save-" + Guid.NewGuid().ToString("N");
            bridge.PutBlob(Encoding.UTF8.GetBytes("{\"Shoes\":30}"), name);
            Assert.Equal("{\"Shoes\":30}", bridge.GetBlob(name));
            // A missing blob surfaces as a WebException carrying a 404 response, not as a null or
            // empty result.
            var missing = Assert.Throws<WebException>(() => bridge.GetBlob(name + "-missing"));
            Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)missing.Response).StatusCode);
        }
        finally
        {
            WebRequest.DefaultWebProxy = proxy;
        }
    }

    /// <summary>Runs frames until the condition holds, giving the network real time.</summary>
    static bool UntilAnswered(Func<bool> cond)
    {
        var watch = Stopwatch.StartNew();
        // The loop runs frames with a short sleep until the condition holds or 20 seconds pass,
        // and the condition is checked once more after a timeout.
        while (!cond() && watch.Elapsed < TimeSpan.FromSeconds(20))
        {
            Host.RunFrames(1);
            Thread.Sleep(2);
        }
        return cond();
    }

    static string FreeUrl()
    {
        // Port 0 lets the OS choose a free loopback port; the probe is stopped again so the port
        // can be used or left closed.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return "http://127.0.0.1:" + port + "/";
    }

    [Fact]
    public void NetworkManager_PostsAFormAndAFileAndReportsAFailingUrl()
    {
        string url = FreeUrl();
        var received = new List<string>();
        using var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        // The server runs on a background task and records the method, content type and body of
        // each request, answering "got" plus the body length.
        var serving = Task.Run(() =>
        {
            while (server.IsListening)
            {
                var context = server.GetContext();
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // The list is locked because the server task adds to it while the test thread
                // reads it.
                lock (received)
                    received.Add(context.Request.HttpMethod + " " + context.Request.ContentType + "\n" + body);
                var answer = Encoding.UTF8.GetBytes("got " + body.Length);
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        });

        Play.Fresh();
        NetworkCallback form = null, file = null, failed = null;
        NetworkManager.instance.Post(url + "score", new Dictionary<string, string> { { "level", "1" }, { "score", "58" } }, r => form = r);
        Assert.True(UntilAnswered(() => form != null));
        Assert.True(form.success);
        Assert.Equal("POST application/x-www-form-urlencoded\nlevel=1&score=58", received[0]);
        // The encoded form "level=1&score=58" is 16 characters long, so the reply is "got 16".
        Assert.Equal("got 16", form.message);

        NetworkManager.instance.PostBinay(url + "save", "save", new byte[] { 1, 2, 3 }, r => file = r);
        Assert.True(UntilAnswered(() => file != null));
        Assert.True(file.success);
        Assert.StartsWith("POST multipart/form-data", received[1]);
        // The byte upload goes out as multipart, and both the field name and the file name are
        // "save".
        Assert.Contains("name=save; filename=save", received[1]);

        // A second free port has nothing listening on it, so this post must fail, with no data but
        // with an error message.
        NetworkManager.instance.Post(FreeUrl(), r => failed = r);
        Assert.True(UntilAnswered(() => failed != null));
        Assert.False(failed.success);
        Assert.Null(failed.data);
        Assert.False(string.IsNullOrEmpty(failed.message));
    }
}
