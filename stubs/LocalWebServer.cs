// Stand-in for the game's own web servers (news feed, ad images, avatars): serves a folder of sample
// files (www/, beside the build) on 127.0.0.1 on a free port.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public static class LocalWebServer
{
	static HttpListener listener;
	static string root, baseUrl;

	/// <summary>Starts once; returns the base URL, ending in "/".</summary>
	public static string Start()
	{
		if (listener == null) {
			root = Path.Combine(AppContext.BaseDirectory, "www") + Path.DirectorySeparatorChar;
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener = new HttpListener();
			baseUrl = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(baseUrl);
			listener.Start();
			Task.Run(Serve);
		}
		return baseUrl;
	}

	static async Task Serve()
	{
		while (true) {
			var context = await listener.GetContextAsync();
			string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/'))));
			if (file.StartsWith(root) && File.Exists(file)) {
				byte[] data = File.ReadAllBytes(file);
				context.Response.OutputStream.Write(data, 0, data.Length);
			} else {
				context.Response.StatusCode = 404;
			}
			context.Response.Close();
		}
	}
}
