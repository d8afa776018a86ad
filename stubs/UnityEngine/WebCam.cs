// Stand-in for the device camera. The stand-in device has one camera ("stand-in camera"); a
// WebCamTexture on it plays at the size asked for and every frame it gives is a blank mid-grey
// image of that size. Before it first plays its size is 16 x 16, as the engine reports.
using System;

namespace UnityEngine
{
    public struct WebCamDevice
    {
        internal WebCamDevice(string name) { this.name = name; isFrontFacing = false; }
        public string name { get; }
        public bool isFrontFacing { get; }
    }

    public sealed class WebCamTexture : Texture
    {
        readonly int m_RequestedWidth, m_RequestedHeight;
        [NonSerialized] bool m_Started, m_Playing;

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            m_RequestedWidth = requestedWidth > 0 ? requestedWidth : 640;
            m_RequestedHeight = requestedHeight > 0 ? requestedHeight : 480;
        }

        public static WebCamDevice[] devices => new[] { new WebCamDevice("stand-in camera") };

        public bool isPlaying => m_Playing;
        public override int width { get => m_Started ? m_RequestedWidth : 16; set { } }
        public override int height { get => m_Started ? m_RequestedHeight : 16; set { } }

        public void Play() => m_Started = m_Playing = true;
        public void Stop() => m_Playing = false;

        public Color32[] GetPixels32()
        {
            var pixels = new Color32[width * height];
            Array.Fill(pixels, new Color32(128, 128, 128, 255));
            return pixels;
        }
    }
}
