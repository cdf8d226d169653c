/*
 * Holds one network message as an id plus protobuf bytes and converts it to and from the wire
 * frame. Senders build it with CreateMsgBase and call Encode. The TCP reader reads the length
 * field with ReadLength, reads that many bytes and passes them to DecodeBody. A UDP datagram goes
 * whole through Decode, which checks the length and strips the length field before calling
 * DecodeBody.
 */
using System;
using System.Buffers.Binary;
using Google.Protobuf;

namespace GameMain.Net
{
    /// <summary>
    /// 一条网络消息：编号（NetMsgEnum）+ protobuf 内容。
    /// 帧格式（TCP 与 UDP 相同，小端）：[int32 长度][uint32 编号][protobuf 字节]，长度 = 4 + protobuf 字节数，
    /// 即长度字段之后的全部字节（含编号，不含长度字段本身）。
    /// </summary>
    public class MsgBase
    {
        /// <summary>
        /// 长度字段与编号字段各 4 字节。
        /// </summary>
        public const int HeadSize = 4;

        public uint Id { get; private set; }

        public byte[] Data { get; private set; }

        public MsgBase(uint id, byte[] data)
        {
            Id = id;
            Data = data;
        }

        public static MsgBase CreateMsgBase<T>(NetMsgEnum id, T msg) where T : IMessage
        {
            return CreateMsgBase((uint)id, msg);
        }

        public static MsgBase CreateMsgBase<T>(uint id, T msg) where T : IMessage
        {
            return new MsgBase(id, msg.ToByteArray());
        }

        public T Deserialize<T>() where T : IMessage<T>, new()
        {
            T msg = new T();
            msg.MergeFrom(Data);
            return msg;
        }

        /// <summary>
        /// 编号的名字（日志用）。
        /// </summary>
        public string Name
        {
            get { return ((NetMsgEnum)Id).ToString(); }
        }

        /// <summary>
        /// 编成一帧。
        /// </summary>
        public byte[] Encode()
        {
            // Two 4-byte fields plus the body. A 10-byte protobuf message gives an 18-byte frame
            // whose length field says 14.
            byte[] buf = new byte[HeadSize * 2 + Data.Length];
            BinaryPrimitives.WriteInt32LittleEndian(buf.AsSpan(0), HeadSize + Data.Length);
            BinaryPrimitives.WriteUInt32LittleEndian(buf.AsSpan(HeadSize), Id);
            Data.CopyTo(buf, HeadSize * 2);
            return buf;
        }

        /// <summary>
        /// 读帧头的长度字段（长度字段之后的字节数）。
        /// </summary>
        public static int ReadLength(byte[] head)
        {
            return BinaryPrimitives.ReadInt32LittleEndian(head);
        }

        /// <summary>
        /// 解长度字段之后的部分：[uint32 编号][protobuf 字节]。
        /// </summary>
        public static MsgBase DecodeBody(byte[] body, int count)
        {
            uint id = BinaryPrimitives.ReadUInt32LittleEndian(body);
            // The protobuf part is count minus 4 bytes after the id, so any bytes in the array
            // past count are left out.
            return new MsgBase(id, body.AsSpan(HeadSize, count - HeadSize).ToArray());
        }

        /// <summary>
        /// 解一整帧（一个 UDP 数据报）。
        /// </summary>
        public static MsgBase Decode(byte[] frame)
        {
            int len = ReadLength(frame);
            // The length must at least cover the id and must fit in the datagram after the length
            // field. A 20-byte datagram allows lengths from 4 to 16.
            if (len < HeadSize || len > frame.Length - HeadSize)
            {
                throw new FormatException("bad frame length " + len);
            }
            return DecodeBody(frame.AsSpan(HeadSize).ToArray(), len);
        }
    }
}
