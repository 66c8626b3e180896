using System;
using System.IO;

namespace SRU {

/// <summary>
/// Windowed reader over a seekable stream. It holds at most 64KB of characters, starting at
/// bufStart.
/// </summary>
class Buffer {
	public const char EOF = '\u0100'; // 256, Unicode for 'no char'
	const int  MAX_BUFFER_LENGTH = 64*1024;	// 64KB
	char[]     buf;		// input buffer
	int        bufStart;	// position of first byte in buffer relative to input stream
	int        bufLen;  // length of buffer
	int        fileLen; // length of input stream (may change if the stream is no file)
	int        pos;		// current position in buffer
	StreamReader stream;	// input stream (seekable)
	bool       isUserStream;  // was the stream opened by the user?
	
	public Buffer (Stream s, bool isUserStream) {
		stream = new StreamReader(s);
		this.isUserStream = isUserStream;
		// Byte length is used as a character count, which matches only for single-byte encodings.
		fileLen = bufLen = (int) s.Length;
		if (bufLen > MAX_BUFFER_LENGTH) bufLen = MAX_BUFFER_LENGTH;
		buf = new char[bufLen];
		// Int32.MaxValue guarantees the first Pos assignment below misses the window and loads
		// from the stream.
		bufStart = Int32.MaxValue; // nothing in the buffer so far
		Pos = 0; // setup buffer to position 0 (start)
		// If the whole input fits in the buffer, it is loaded already, so the stream can be
		// released.
		if (bufLen == fileLen) Close();
	}

	~Buffer() { Close(); }
	
	void Close() {
		if (!isUserStream && stream != null) {
			stream.Close();
			stream = null;
		}
	}
	
	public int Read () {
		if (pos < bufLen) {
			return buf[pos++];
		} else if (Pos < fileLen) {
			// Reassigning Pos reloads the window starting at the current absolute position.
			Pos = Pos; // shift buffer start to pos
			return buf[pos++];
		} else {
			return Buffer.EOF;
		}
	}
	
	public int Peek () {
		if (pos < bufLen) {
			return buf[pos];
		} else if (Pos < fileLen) {
			Pos = Pos; // shift buffer start to pos
			return buf[pos];
		} else {
			return Buffer.EOF;
		}
	}

	/// <summary>
	/// Reads [beg, end) by absolute position and restores the old position afterwards. For example,
	/// beg 3 and end 7 gives 4 chars.
	/// </summary>
	public string GetString (int beg, int end) {
		int len = end - beg;
		char[] buf = new char[len];
		int oldPos = Pos;
		Pos = beg;
		for (int i = 0; i < len; i++) buf[i] = (char) Read();
		Pos = oldPos;
		return new String(buf);
	}
	
	/// <summary>
	/// Absolute position in the input. It is clamped to [0, fileLen] and reloads the window when
	/// the value lies outside it.
	/// </summary>
	public int Pos {
		get { return pos + bufStart; }
		set {
			if (value < 0) value = 0;
			else if (value > fileLen) value = fileLen;
			if (value >= bufStart && value < bufStart + bufLen) { // already in buffer
				pos = value - bufStart;
			} else if (stream != null) { // must be swapped in
				stream.BaseStream.Seek(value, SeekOrigin.Begin);
				stream.DiscardBufferedData();
				bufLen = stream.Read(buf, 0, buf.Length);
        // A short read means the end was reached, so fileLen is corrected for streams whose length
        // was not exact.
        if(bufLen < buf.Length) {
          fileLen = value + bufLen;
        }
				bufStart = value; pos = 0;
			} else {
				// set the position to the end of the file, Pos will return fileLen.
				pos = fileLen - bufStart;
			}
		}
	}
} // end Buffer

} // end namespace
