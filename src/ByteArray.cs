/*
 * Collects single bytes in an in-memory stream; GetAllBytes rewinds the stream and copies
 * everything written into a new array.
 */
using System.IO;

public class ByteArray {
    MemoryStream stream;
    BinaryWriter writer;

    public ByteArray() {
        stream = new MemoryStream();
        writer = new BinaryWriter(stream);
    }

    public void writeByte(byte value) {
        writer.Write(value);
    }

    public byte[] GetAllBytes() {
        byte[] array = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(array, 0, array.Length);
        return array;
    }
}
