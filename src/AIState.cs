/*
 * StateBase stepped through UpdateAI each physics tick, reading the BlackBoard given by
 * SetBlackBoard.
 */
using UnityEngine;

public abstract class AIState : StateBase {

    protected BlackBoard blackboard;

    public abstract void UpdateAI(float deltaTime);

    public void SetBlackBoard(BlackBoard board) {
        blackboard = board;
    }
}
