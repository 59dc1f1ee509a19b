// Stands in for the game's content host (CDN) over HTTP: GET <assetPath><hash> gives the file with that content
// hash, as listed in the manifests (Cdn/CdnContent); the client checks the size against the manifest.
using System;
using Server.Cdn;

namespace Server.Http
{
	public sealed class ContentHost
	{
		private readonly CdnContent m_content;
		private readonly Action<string> m_log;

		public ContentHost(CdnContent content, Action<string> log)
		{
			m_content = content;
			m_log = log;
		}

		/// <summary>/cdn/&lt;hash&gt;</summary>
		public Reply Answer(Request request)
		{
			CdnContent.Item item = request.Segments.Length == 2 ? m_content.Find(request.Segments[1]) : null;
			if (item == null)
			{
				m_log("[cdn] " + request.Path + ": no such file");
				return Reply.NotFound(request.Path);
			}
			m_log("[cdn] " + item.Hash + " " + item.Path + " (" + item.Bytes.Length + " bytes)");
			return Reply.Bytes(item.Bytes);
		}
	}
}
