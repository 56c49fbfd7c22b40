/*
 * Data types for camera frames and camera updates: CameraImageArgs carries one decoded image from
 * the data channel, and the update types pair a boot type with a file length, or an update status
 * with a boot type.
 */
using System;
using System.Collections.Generic;

namespace IxraNia
{
    public class CameraImageArgs
    {
        public byte[] ImgData { get; set; }
        public ushort Width { get; set; }
        public ushort Height { get; set; }
        public UInt32 FrameId { get; set; }

        public CameraImageArgs CopyImage()
        {
            // Copies into a new Width times Height buffer, so an ImgData longer than that throws;
            // FrameId is not copied and stays 0.
            byte[] imgBuf = new byte[Width * Height];
            ImgData.CopyTo(imgBuf, 0);
            return new CameraImageArgs { ImgData = imgBuf, Width = this.Width, Height = this.Height };
        }
    }

    public struct UpdateCamera
    {
        public byte bootType;
        public int FileLength;
        public UpdateCamera(byte type,int length)
        {
            this.bootType=type;
            this.FileLength=length;
        }
    }
    public class UpdateContent
    {
        public WZ_UPDATE_STATUS Status { get; set; }

        public Bootype Type { get; set; }
        public UpdateContent(WZ_UPDATE_STATUS status, Bootype type)
        {
            Status = status;
            Type = type;
        }
    }
}
