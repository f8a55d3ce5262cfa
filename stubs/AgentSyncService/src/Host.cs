// Stands in for xsp4 (Debian's mono-xsp4 4.2 fails to load on Mono 6.8): serves this folder's ASP.NET application on an address and port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace AgentSyncService
{
	/// <summary>
	/// "mono AgentSyncService.exe --address A --port N --root DIR": the ASP.NET application in DIR (its Web.config, the
	/// .asmx pages, bin/) answers on http://A:N/ until the process is stopped.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string address = "127.0.0.1", root = Directory.GetCurrentDirectory();
			int port = 8080;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--address")
					address = args[i + 1];
				else if (args[i] == "--port")
					port = int.Parse(args[i + 1]);
				else if (args[i] == "--root")
					root = Path.GetFullPath(args[i + 1]);
			}
			var prefix = "http://" + address + ":" + port + "/";
			Console.WriteLine("Listening on " + prefix + ", root " + root);
			// Unlike xsp4, which stops when Return is pressed unless --nonstop is given, this loop
			// never reads the console and serves until the process is killed. Other xsp4 options,
			// such as the HTTPS ones, have no effect here, because the parsing above skips any
			// option it does not know.
			while (true)
			{
				// ASP.NET unloads its application domain now and then (e.g. when bin/ changes); a new one then takes over.
				var site = (Site)ApplicationHost.CreateApplicationHost(typeof(Site), "/", root);
				try
				{
					site.Serve(prefix, root);
				}
				catch (AppDomainUnloadedException)
				{
				}
			}
		}
	}

	/// <summary>
	/// Lives in the application's domain and hands each request from an HttpListener to ASP.NET.
	/// </summary>
	public class Site : MarshalByRefObject
	{
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Returns only when the domain goes away.
		/// </summary>
		public void Serve(string prefix, string root)
		{
			var listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			Thread.GetDomain().DomainUnload += (s, e) => listener.Close();
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(state => HttpRuntime.ProcessRequest(new ListenerRequest((HttpListenerContext)state, root)), context);
			}
		}
	}

	/// <summary>
	/// One HttpListener request and response, in the terms ASP.NET asks for.
	/// </summary>
	class ListenerRequest : HttpWorkerRequest
	{
		readonly HttpListenerContext Context;
		readonly string Root;

		public ListenerRequest(HttpListenerContext context, string root)
		{
			Context = context;
			Root = root;
		}

		public override string GetUriPath() { return Context.Request.Url.AbsolutePath; }
		public override string GetQueryString() { return Context.Request.Url.Query.TrimStart('?'); }
		public override string GetRawUrl() { return Context.Request.RawUrl; }
		public override string GetHttpVerbName() { return Context.Request.HttpMethod; }
		public override string GetHttpVersion() { return "HTTP/" + Context.Request.ProtocolVersion; }
		public override string GetRemoteAddress() { return Context.Request.RemoteEndPoint.Address.ToString(); }
		public override int GetRemotePort() { return Context.Request.RemoteEndPoint.Port; }
		public override string GetLocalAddress() { return Context.Request.LocalEndPoint.Address.ToString(); }
		public override int GetLocalPort() { return Context.Request.LocalEndPoint.Port; }
		public override string GetServerName() { return Context.Request.Url.Host; }
		public override string GetAppPath() { return "/"; }
		public override string GetAppPathTranslated() { return Root; }
		public override string GetFilePath() { return GetUriPath(); }
		public override string GetFilePathTranslated() { return MapPath(GetUriPath()); }
		public override string GetPathInfo() { return string.Empty; }
		public override string GetProtocol() { return "http"; }

		public override string MapPath(string virtualPath)
		{
			return Path.Combine(Root, (virtualPath ?? string.Empty).TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
		}

		public override string GetKnownRequestHeader(int index)
		{
			return Context.Request.Headers[GetKnownRequestHeaderName(index)];
		}

		public override string GetUnknownRequestHeader(string name)
		{
			return Context.Request.Headers[name];
		}

		public override string[][] GetUnknownRequestHeaders()
		{
			var headers = new List<string[]>();
			foreach (string name in Context.Request.Headers.AllKeys)
				if (GetKnownRequestHeaderIndex(name) < 0)
					headers.Add(new[] { name, Context.Request.Headers[name] });
			return headers.ToArray();
		}

		public override bool IsEntireEntityBodyIsPreloaded() { return false; }
		public override byte[] GetPreloadedEntityBody() { return null; }

		public override int ReadEntityBody(byte[] buffer, int size)
		{
			return Context.Request.InputStream.Read(buffer, 0, size);
		}

		public override void SendStatus(int statusCode, string statusDescription)
		{
			Context.Response.StatusCode = statusCode;
			Context.Response.StatusDescription = statusDescription;
		}

		public override void SendKnownResponseHeader(int index, string value)
		{
			SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
		}

		public override void SendUnknownResponseHeader(string name, string value)
		{
			// The listener writes the length and the connection headers itself.
			if (string.Equals(name, "Content-Length", StringComparison.OrdinalIgnoreCase))
				Context.Response.ContentLength64 = long.Parse(value);
			else if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
				Context.Response.ContentType = value;
			else if (!string.Equals(name, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase) && !string.Equals(name, "Connection", StringComparison.OrdinalIgnoreCase)
				&& !string.Equals(name, "Keep-Alive", StringComparison.OrdinalIgnoreCase) && !string.Equals(name, "Server", StringComparison.OrdinalIgnoreCase))
				Context.Response.AddHeader(name, value);
		}

		public override void SendResponseFromMemory(byte[] data, int length)
		{
			if (length > 0)
				Context.Response.OutputStream.Write(data, 0, length);
		}

		public override void SendResponseFromFile(string filename, long offset, long length)
		{
			using (var file = File.OpenRead(filename))
			{
				file.Seek(offset, SeekOrigin.Begin);
				var buffer = new byte[64 * 1024];
				while (length > 0)
				{
					int read = file.Read(buffer, 0, (int)Math.Min(buffer.Length, length));
					if (read <= 0)
						break;
					Context.Response.OutputStream.Write(buffer, 0, read);
					length -= read;
				}
			}
		}

		public override void SendResponseFromFile(IntPtr handle, long offset, long length)
		{
			throw new NotSupportedException();
		}

		public override void FlushResponse(bool finalFlush)
		{
			Context.Response.OutputStream.Flush();
		}

		public override void EndOfRequest()
		{
			Context.Response.Close();
		}
	}
}
