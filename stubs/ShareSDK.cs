// Stand-in for the ShareSDK sharing library (outside code): nothing is sent anywhere; each call prints,
// for each platform, the content that would be shared there.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { SinaWeibo, WeChat, WeChatMoments, Twitter, Facebook, Copy }
    public enum ContentType { Auto, Text, Image, WebPage }

    public class ShareContent
    {
        readonly SortedDictionary<string, string> _fields = new SortedDictionary<string, string>();
        readonly Dictionary<PlatformType, ShareContent> _custom = new Dictionary<PlatformType, ShareContent>();

        public void SetText(string text) { _fields["text"] = text; }
        public void SetTitle(string title) { _fields["title"] = title; }
        public void SetUrl(string url) { _fields["url"] = url; }
        public void SetUrlDescription(string description) { _fields["urlDescription"] = description; }
        public void SetImagePath(string path) { _fields["imagePath"] = path; }
        public void SetShareType(int type) { _fields["type"] = ((ContentType)type).ToString(); }
        public void SetShareContentCustomize(PlatformType platform, ShareContent content) { _custom[platform] = content; }

        internal ShareContent For(PlatformType platform)
        {
            ShareContent c;
            return _custom.TryGetValue(platform, out c) ? c : this;
        }

        public override string ToString() { return string.Join("; ", _fields.Select(p => p.Key + "=" + p.Value)); }
    }

    public class ShareSDK : MonoBehaviour
    {
        static void Print(string how, PlatformType platform, ShareContent content)
        {
            Console.WriteLine("[share] " + how + " " + platform + ": " + content.For(platform));
        }

        /// <summary>
        /// x and y go unused here; ShareSDK uses them to place the platform menu on screen.
        /// </summary>
        public void ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            foreach (var p in platforms) Print("list", p, content);
        }

        public void ShareContent(PlatformType platform, ShareContent content) { Print("share", platform, content); }
        public void ShowShareContentEditor(PlatformType platform, ShareContent content) { Print("editor", platform, content); }
    }
}
