// Stands in for the form parsing of the remote servers (PHP's $_POST and $_FILES): reads a body sent
// as application/x-www-form-urlencoded or multipart/form-data, the two ways Unity's WWWForm posts.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

internal class PostedFile
{
	public string Name;
	public string FileName;
	public string ContentType;
	public byte[] Data;
}

internal class PostedForm
{
	public List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
	public List<PostedFile> Files = new List<PostedFile>();

	// The last value posted under that name (PHP keeps the last one too), or null.
	public string Get(string name)
	{
		for (int i = Fields.Count - 1; i >= 0; i--)
			if (Fields[i].Key == name)
				return Fields[i].Value;
		return null;
	}

	public PostedFile GetFile(string name)
	{
		foreach (PostedFile f in Files)
			if (f.Name == name)
				return f;
		return null;
	}

	public static PostedForm Parse(string contentType, byte[] body)
	{
		PostedForm form = new PostedForm();
		if (body == null || body.Length == 0)
			return form;
		contentType = contentType ?? "";
		if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
			form.ReadMultipart(Parameter(contentType, "boundary"), body);
		else
			form.ReadUrlEncoded(Encoding.UTF8.GetString(body));
		return form;
	}

	public void ReadUrlEncoded(string text)
	{
		foreach (string pair in text.Split('&')) {
			if (pair.Length == 0)
				continue;
			int eq = pair.IndexOf('=');
			string key = eq < 0 ? pair : pair.Substring(0, eq);
			string value = eq < 0 ? "" : pair.Substring(eq + 1);
			Fields.Add(new KeyValuePair<string, string>(WebUtility.UrlDecode(key), WebUtility.UrlDecode(value)));
		}
	}

	// Latin-1 maps every byte to one char, so the body can be cut as a string and cut back to bytes.
	void ReadMultipart(string boundary, byte[] body)
	{
		if (string.IsNullOrEmpty(boundary))
			return;
		string text = Encoding.Latin1.GetString(body);
		string delimiter = "--" + boundary;
		int pos = text.IndexOf(delimiter, StringComparison.Ordinal);
		while (pos >= 0) {
			pos += delimiter.Length;
			if (string.CompareOrdinal(text, pos, "--", 0, 2) == 0)
				break;
			int headEnd = text.IndexOf("\r\n\r\n", pos, StringComparison.Ordinal);
			if (headEnd < 0)
				break;
			string headers = text.Substring(pos, headEnd - pos);
			int start = headEnd + 4;
			int end = text.IndexOf("\r\n" + delimiter, start, StringComparison.Ordinal);
			if (end < 0)
				break;
			AddPart(headers, text.Substring(start, end - start));
			pos = end + 2;
		}
	}

	void AddPart(string headers, string content)
	{
		string disposition = null, type = null;
		foreach (string line in headers.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)) {
			int colon = line.IndexOf(':');
			if (colon < 0)
				continue;
			string header = line.Substring(0, colon).Trim();
			string value = line.Substring(colon + 1).Trim();
			if (header.Equals("Content-Disposition", StringComparison.OrdinalIgnoreCase))
				disposition = value;
			else if (header.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
				type = value;
		}
		if (disposition == null)
			return;
		string name = Utf8(Parameter(disposition, "name")) ?? "";
		string fileName = Utf8(Parameter(disposition, "filename"));
		if (fileName != null)
			Files.Add(new PostedFile { Name = name, FileName = fileName, ContentType = type, Data = Encoding.Latin1.GetBytes(content) });
		else
			Fields.Add(new KeyValuePair<string, string>(name, Utf8(content)));
	}

	static string Utf8(string latin1)
	{
		return latin1 == null ? null : Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(latin1));
	}

	// A header parameter such as boundary=xyz or name="Captura", quoted or not; null when absent.
	static string Parameter(string header, string name)
	{
		Match m = Regex.Match(header, @"(?:^|;)\s*" + name + @"\s*=\s*(?:""([^""]*)""|([^;]*))", RegexOptions.IgnoreCase);
		if (!m.Success)
			return null;
		return m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value.Trim();
	}
}
