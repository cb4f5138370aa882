/*
 * On interaction, adds Topic through Tokens; when boolTokenCheck is set, it does so only if that
 * token's bool is true.
 */
using UnityEngine;

public class AddTopicOnInteract : MonoBehaviour
{
	public string Topic;

	public string boolTokenCheck;

	private void OnInteract()
	{
		if (!string.IsNullOrEmpty(boolTokenCheck))
		{
			if (Tokens.GetBool(boolTokenCheck))
			{
				Tokens.AddTopic(Topic);
			}
		}
		else
		{
			Tokens.AddTopic(Topic);
		}
	}
}
