using System;

internal partial class Module1
{
	// Frees the string's characters and leaves it empty.
	internal static unsafe void FreeString(std.wstring* t)
	{
		char* chars = t->_Myval._Bx._Ptr;
		if (chars != null)
		{
			ulong bytes = (t->_Myval._Myres + 1) * 2;
			if (bytes >= 4096)
			{
				delete(((void**) chars)[-1], bytes + 39);
			}
			else
			{
				delete(chars, bytes);
			}
		}
		*t = default(std.wstring);
	}

	// Makes t a copy of _Right.
	internal static unsafe void CopyString(std.wstring* t, std.wstring* _Right)
	{
		ulong size = _Right->_Myval._Mysize;
		char* chars = AllocateChars((std.allocator*) t, size + 1);
		Buffer.MemoryCopy(_Right->_Myval._Bx._Ptr, chars, (size + 1) * 2, size * 2);
		chars[size] = '\0';
		t->_Myval._Bx._Ptr = chars;
		t->_Myval._Mysize = size;
		t->_Myval._Myres = size;
	}

	// A large block, aligned to 32 bytes; the block's start is kept just before it.
	internal static unsafe void* AllocateAlignedBlock(ulong bytes)
	{
		void* block = @new(bytes + 39);
		void** aligned = (void**) (((ulong) block + 39) & ~31ul);
		aligned[-1] = block;
		return aligned;
	}

	internal static void ThrowStringTooLong()
	{
		throw new OverflowException("The string is too long.");
	}
}
