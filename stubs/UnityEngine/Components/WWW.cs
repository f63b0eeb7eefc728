// Stand-in for UnityEngine.WWW and WWWForm: a request completes on the next frame; a parse-file:// URL answers with the file's bytes in the Parse stand-in's store, any other is "offline" unless WWW.Responder answers it; texture decodes the answer's bytes (8x8 when they are no image), named after the URL's file.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public IReadOnlyList<KeyValuePair<string, string>> Fields => fields;
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in fields) sb.Append(sb.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value ?? ""));
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        public static Func<string, string> Responder;
        readonly int frame = Time.frameCount;

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            Form = postData;
            bytes = Parse.ParseClient.FileData(url);
            if (bytes == null && Responder?.Invoke(url) is string answer) bytes = Encoding.UTF8.GetBytes(answer);
            error = bytes == null ? "offline" : null;
            bytes = bytes ?? new byte[0];
            text = Encoding.UTF8.GetString(bytes);
        }

        public string url { get; }
        public byte[] Form { get; }
        public string text { get; }
        public string error { get; }
        public byte[] bytes { get; }
        public Texture2D texture { get { var t = new Texture2D(8, 8) { name = System.IO.Path.GetFileName(url) }; t.LoadImage(bytes); return t; } }
        public bool isDone => Time.frameCount > frame;
        public float progress => isDone ? 1f : 0f;
        public override bool keepWaiting => !isDone;
        public void Dispose() { }
    }
}
