using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace TorleLin.Helper.Imaging
{
    /// <summary>
    /// Grabs a frame of a video through the media detector of DirectShow Editing Services
    /// (qedit.dll).
    /// </summary>
    public static class FrameGrabber
    {
        /// <summary>
        /// MEDIATYPE_Video, the major type of a video stream.
        /// </summary>
        private static readonly Guid MediaTypeVideo = new Guid("73646976-0000-0010-8000-00AA00389B71");

        /// <summary>
        /// Gets the frame shown at a fraction of the length of the first video stream, scaled to
        /// the given size.
        /// </summary>
        /// <param name="path">The path of the video.</param>
        /// <param name="position">The position, from 0 for the start to 1 for the end.</param>
        /// <param name="size">The size of the returned bitmap.</param>
        /// <returns>The frame, or null when the file has no video stream.</returns>
        public static Bitmap GetFrameFromVideo(string path, double position, Size size)
        {
            IMediaDet mediaDet = (IMediaDet)new MediaDet();
            try
            {
                mediaDet.put_Filename(path);

                int streams;
                mediaDet.get_OutputStreams(out streams);

                bool found = false;
                for (int i = 0; i < streams && !found; i++)
                {
                    mediaDet.put_CurrentStream(i);
                    Guid type;
                    mediaDet.get_StreamType(out type);
                    found = type == MediaTypeVideo;
                }
                if (!found)
                    return null;

                double length;
                mediaDet.get_StreamLength(out length);
                double streamTime = length * position;

                // A first call with no buffer returns the size needed, then the second fills it
                // with a BITMAPINFOHEADER followed by the 24 bit bottom-up rows.
                int bufferSize = 0;
                mediaDet.GetBitmapBits(streamTime, ref bufferSize, IntPtr.Zero, size.Width, size.Height);

                IntPtr buffer = Marshal.AllocCoTaskMem(bufferSize);
                try
                {
                    mediaDet.GetBitmapBits(streamTime, ref bufferSize, buffer, size.Width, size.Height);

                    int headerSize = Marshal.ReadInt32(buffer);
                    int stride = (size.Width * 3 + 3) & ~3;
                    IntPtr bits = new IntPtr(buffer.ToInt64() + headerSize);

                    // The copy owns its pixels, so the buffer can be freed; it is then turned
                    // top side up.
                    Bitmap frame;
                    using (Bitmap dib = new Bitmap(size.Width, size.Height, stride, PixelFormat.Format24bppRgb, bits))
                    {
                        frame = new Bitmap(dib);
                    }
                    frame.RotateFlip(RotateFlipType.RotateNoneFlipY);
                    return frame;
                }
                finally
                {
                    Marshal.FreeCoTaskMem(buffer);
                }
            }
            finally
            {
                Marshal.ReleaseComObject(mediaDet);
            }
        }

        [ComImport]
        [Guid("65BD0711-24D2-4ff7-9324-ED2E5D3ABAFA")]
        private class MediaDet
        {
        }

        [ComImport]
        [Guid("65BD0710-24D2-4ff7-9324-ED2E5D3ABAFA")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IMediaDet
        {
            void get_Filter([MarshalAs(UnmanagedType.IUnknown)] out object pVal);

            void put_Filter([MarshalAs(UnmanagedType.IUnknown)] object newVal);

            void get_OutputStreams(out int pVal);

            void get_CurrentStream(out int pVal);

            void put_CurrentStream(int newVal);

            void get_StreamType(out Guid pVal);

            void get_StreamTypeB([MarshalAs(UnmanagedType.BStr)] out string pVal);

            void get_StreamLength(out double pVal);

            void get_Filename([MarshalAs(UnmanagedType.BStr)] out string pVal);

            void put_Filename([MarshalAs(UnmanagedType.BStr)] string newVal);

            void GetBitmapBits(double streamTime, ref int pBufferSize, IntPtr pBuffer, int width, int height);

            void WriteBitmapBits(double streamTime, int width, int height, [MarshalAs(UnmanagedType.BStr)] string filename);

            /// <summary>
            /// Fills a caller-allocated AM_MEDIA_TYPE.
            /// </summary>
            void get_StreamMediaType(IntPtr pVal);

            void GetSampleGrabber(out IntPtr ppVal);

            void get_FrameRate(out double pVal);

            void EnterBitmapGrabMode(double seekTime);
        }
    }
}
