using UnityEngine;

// On levels with post-move digging: once no piece of a dig type is left, the next layer is dug,
// the movable pieces of the bottom row replaced by dig types picked by the template's weights.
public class Digger : MonoBehaviour
{
    // When a level is set up.
    public void Reset()
    {
    }

    public void OnPostMove(GameBoard board)
    {
        BoardTemplate.DropBiasSetup[] biases = board.GetDigBiases();
        int total = 0;
        foreach (BoardTemplate.DropBiasSetup bias in biases)
        {
            total += bias.m_weight;
        }
        if (total <= 0)
        {
            return;
        }
        foreach (GameBoardSpace gbs in board.GetSpaces())
        {
            foreach (BoardTemplate.DropBiasSetup bias in biases)
            {
                if (gbs.IsFilled() && gbs.GetPieceType() == bias.m_pieceTypeREF.Get())
                {
                    return;
                }
            }
        }
        for (int x = 0; x < board.GetWidth(); x++)
        {
            GameBoardSpace gbs = board.Get(x, 0);
            if (gbs.IsFilled() && gbs.IsFillableSpace())
            {
                int roll = Random.Range(0, total);
                foreach (BoardTemplate.DropBiasSetup bias in biases)
                {
                    roll -= bias.m_weight;
                    if (roll < 0)
                    {
                        board.GetPieceCreator().CreatePiece(gbs, bias.m_pieceTypeREF.Get(), Vector2.zero, false, false);
                        break;
                    }
                }
            }
        }
    }
}
