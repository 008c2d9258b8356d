/// <summary>
/// Message kinds stored as one byte: input buffer, seed synchronization steps, synchronization.
/// </summary>
public enum NetworkMessageType : byte {
	InputBuffer,
	RandomSeedSynchronization,
	RandomSeedSynchronized,
	Syncronization
}
