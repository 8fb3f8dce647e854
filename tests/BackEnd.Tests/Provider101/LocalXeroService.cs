/*
 * Runs a throwaway HTTP server on a loopback port for tests. It finds the port by briefly binding
 * a TcpListener to port 0, then starts an HttpListener on it and serves it from a background task
 * until Dispose closes it. Each request's body is read in full and its path and query are
 * unescaped. The request is logged under a lock before the answer function chooses the status and
 * body that are sent back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace BackEnd.Tests.Provider101
{
	/// <summary>
	/// A listener on a free localhost port that answers each request with what answer gives for it, and keeps the
	/// requests (method, path and query, tenant header, body).
	/// </summary>
	internal sealed class LocalXeroService : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly Func<string, string, Tuple<int, string>> answer;

		public readonly List<string[]> Requests = new List<string[]>();
		public readonly string Url;

		public LocalXeroService(Func<string, string, Tuple<int, string>> answer)
		{
			this.answer = answer;
			// Port 0 makes the operating system pick a free port, and stopping the probe frees
			// that port so the HttpListener can take it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint) probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://localhost:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			Task.Run(() => Serve());
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					// GetContext blocks until a request arrives; once Dispose closes the listener,
					// it throws one of the two exceptions below and the loop ends.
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
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				// Unescaping lets tests compare readable targets such as where=Name=="Bob" rather
				// than percent-encoded ones.
				string target = Uri.UnescapeDataString(context.Request.Url.PathAndQuery);
				// Serve runs on a pool thread, not on the thread of the test that reads Requests.
				lock (Requests)
				{
					Requests.Add(new[] { context.Request.HttpMethod, target, context.Request.Headers["xero-tenant-id"], body });
				}
				Tuple<int, string> reply = answer(context.Request.HttpMethod, target);
				byte[] bytes = Encoding.UTF8.GetBytes(reply.Item2);
				context.Response.StatusCode = reply.Item1;
				context.Response.ContentType = "application/xml";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
