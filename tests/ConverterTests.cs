/*
 * Checks Converter's byte-order helpers by reading each result back through BitConverter in host
 * order, which the expected arrays take to be little-endian: GetBigEndian must reverse the bytes
 * and GetLittleEndian must leave them as they are. It also checks TestObjectClass's printed form.
 */
using System;
using LuaFramework;
using Xunit;

public class ConverterTests
{
	[Fact]
	public void EachOverloadGivesItsByteOrder()
	{
		Assert.Equal(new byte[] { 1, 2, 3, 4 }, BitConverter.GetBytes(Converter.GetBigEndian(0x01020304)));
		// The first and last bytes both have the top bit set, so a negative int must swap with
		// every byte kept whole.
		Assert.Equal(new byte[] { 0xF1, 2, 3, 0x84 }, BitConverter.GetBytes(Converter.GetBigEndian(unchecked((int)0xF1020384))));
		Assert.Equal(new byte[] { 1, 2 }, BitConverter.GetBytes(Converter.GetBigEndian((ushort)0x0102)));
		Assert.Equal(new byte[] { 0xF1, 2, 3, 4 }, BitConverter.GetBytes(Converter.GetBigEndian(0xF1020304u)));
		Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, BitConverter.GetBytes(Converter.GetBigEndian(0x0102030405060708L)));
		byte[] d = BitConverter.GetBytes(1.5);
		Array.Reverse(d);
		// No literal pattern is written for doubles and floats; the expectation is the host bytes
		// of 1.5 reversed.
		Assert.Equal(d, BitConverter.GetBytes(Converter.GetBigEndian(1.5)));
		byte[] f = BitConverter.GetBytes(1.5f);
		Array.Reverse(f);
		Assert.Equal(f, BitConverter.GetBytes(Converter.GetBigEndian(1.5f)));

		Assert.Equal(new byte[] { 4, 3, 2, 1 }, BitConverter.GetBytes(Converter.GetLittleEndian(0x01020304)));
		Assert.Equal(new byte[] { 4, 3, 2, 1 }, BitConverter.GetBytes(Converter.GetLittleEndian(0x01020304u)));
		Assert.Equal(new byte[] { 2, 1 }, BitConverter.GetBytes(Converter.GetLittleEndian((ushort)0x0102)));
		Assert.Equal(BitConverter.GetBytes(1.5), BitConverter.GetBytes(Converter.GetLittleEndian(1.5)));
	}

	[Fact]
	public void TestObjectClassPrintsItsFields()
	{
		TestObjectClass o = new TestObjectClass("coin", 3, 2.5f);
		Assert.Equal("name=coin value1=3 = value2=2.5", o.ToString());
	}
}
