/*
 * Serves numeric constants by index from an embedded resource that is read once, the first time
 * the nested Store is touched, and keeps them in one shared instance. The resource name is rebuilt
 * at run time by GetResourceName, the stream passes through amf.hqa, and Load fills four typed
 * arrays from it. ReadArray separately turns a byte array, after amf.hqa, into an Array with
 * BinaryFormatter.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

internal sealed class ConstantTable {
	public static int GetInt(int a) {
		// An index past the end, or a section whose stored count was zero or less and so was left
		// null, makes this throw.
		return ConstantTable.Store.Instance.ints[a];
	}

	public static long GetLong(int a) {
		return ConstantTable.Store.Instance.longs[a];
	}

	public static float GetFloat(int a) {
		return ConstantTable.Store.Instance.floats[a];
	}

	public static double GetDouble(int a) {
		return ConstantTable.Store.Instance.doubles[a];
	}

	public static Array ReadArray(byte[] a) {
		return ConstantTable.Store.Deserialize(a);
	}

	public static string GetResourceName() {
		char[] array = "\u00d5\u00e6\u00de\u00fe".ToCharArray();
		// Each character is XORed with the same value, so walking backward gives the same result
		// as walking forward.
		for (int num = array.Length - 1; num >= 0; num--) {
			array[num] = (char)(array[num] ^ '\u009f');
		}
		return new string(array);
	}

	private delegate string ResourceNameSource();

	private class Store {
		private static readonly ConstantTable.ResourceNameSource resourceName;

		internal static readonly ConstantTable.Store Instance;

		internal int[] ints;

		internal long[] longs;

		internal float[] floats;

		internal double[] doubles;

		static Store() {
			// resourceName must be assigned before Instance, because the Store constructor calls
			// it and would otherwise invoke a null delegate.
			resourceName = new ConstantTable.ResourceNameSource(ConstantTable.GetResourceName);
			Instance = new ConstantTable.Store();
		}

		private Store() {
			Stream stream = amf.hqa(Assembly.GetExecutingAssembly().GetManifestResourceStream(ConstantTable.Store.resourceName()));
			this.Load(stream);
		}

		private void Load(Stream a) {
			BinaryReader binaryReader = new BinaryReader(a);

			// Each section starts with a count XORed with its own constant, and the sections must
			// be read in this order: ints, longs, floats, doubles.
			int num2 = binaryReader.ReadInt32() ^ 1594218415;
			if (num2 > 0) {
				this.ints = new int[num2];
				// The first value read goes to the last index, count minus one, and the loop ends
				// at index zero.
				while (--num2 >= 0) {
					this.ints[num2] = binaryReader.ReadInt32() ^ 1594022548;
				}
			}

			num2 = binaryReader.ReadInt32() ^ 450147932;
			if (num2 > 0) {
				this.longs = new long[num2];
				while (--num2 >= 0) {
					this.longs[num2] = binaryReader.ReadInt64() ^ 1129369921L;
				}
			}

			num2 = binaryReader.ReadInt32() ^ 2050116161;
			if (num2 > 0) {
				this.floats = new float[num2];
				while (--num2 >= 0) {
					byte[] array = binaryReader.ReadBytes(4);
					// Only the first byte of each float, and the third byte of each double below,
					// is masked before conversion.
					array[0] = (byte)(array[0] ^ 67);
					this.floats[num2] = BitConverter.ToSingle(array, 0);
				}
			}

			num2 = binaryReader.ReadInt32() ^ 1229930458;
			if (num2 > 0) {
				this.doubles = new double[num2];
				while (--num2 >= 0) {
					byte[] array2 = binaryReader.ReadBytes(8);
					array2[2] = (byte)(array2[2] ^ 182);
					this.doubles[num2] = BitConverter.ToDouble(array2, 0);
				}
			}
		}

		internal static Array Deserialize(byte[] a) {
			MemoryStream a2 = new MemoryStream(a);
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			MemoryStream memoryStream = amf.hqa(a2);
			// The stream from amf.hqa is disposed even when deserialization or the cast to Array
			// throws.
			try {
				return (Array)binaryFormatter.Deserialize(memoryStream);
			} finally {
				if (memoryStream != null) {
					memoryStream.Dispose();
				}
			}
		}
	}
}
