/// <summary>
/// Contract for a sequence identified by SequenceId, with arm, unarm, play and finish calls.
/// </summary>
public interface ISequence
{
	string SequenceId { get; }

	void Arm();
	void Unarm();
	void Play();
	void OnSequenceFinish();
}
