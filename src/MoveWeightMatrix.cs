/*
 * Builds the AI's weighted move table and draws moves from it. ConfigureDecisionMatrix loads an
 * easy and a hard matrix from Resources, blends them cell by cell by a difficulty percentage, then
 * turns each row into the row's column move types sorted by weight. Later calls keep only the
 * weights at or above the AI's m_smartnessIndex, then either pick a move by weighted chance or sum
 * the weights. ConfigureDecisionMatrix must run before any lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Pairs one column's blended weight with the move type parsed from that column's label.
/// </summary>
public class MoveWeightContainer
{
    public float m_weight;
    public eMoveType m_moveClass;

    public MoveWeightContainer(float a_wt, eMoveType a_class)
    {
        m_weight = a_wt;
        m_moveClass = a_class;
    }
    ~MoveWeightContainer()
    {
    }
}

public class MoveInfoAnalysis
{
    public MoveInfoAnalysis()
    {
    }

    ~MoveInfoAnalysis()
    {
    }

    public void Initialize()
    {
        
    }
}

public class MoveWeightMatrix
{
    MatrixContainer m_matrixEasy = null;
    MatrixContainer m_matrixHard = null;
    MatrixContainer m_currentMatrix = null;
    
    /// <summary>
    /// Keyed by each row's move type. Each list holds one entry for every column, heaviest first.
    /// </summary>
    Dictionary<eMoveType, List<MoveWeightContainer>> m_hashMap = new Dictionary<eMoveType, List<MoveWeightContainer>>();
    
    RalletecRandomAI m_aiSystem;
    
    public MoveWeightMatrix()
    {
    }

    public void ConfigureDecisionMatrix(RalletecRandomAI a_aiSystem,string a_matrixEasy, string a_matrixHard, int a_difficultyPercentage)
    {
        m_aiSystem = a_aiSystem;

        m_matrixEasy = Resources.Load("04_AI_Configs/Weighted_Matrices/" + a_matrixEasy) as MatrixContainer;
        m_matrixHard = Resources.Load("04_AI_Configs/Weighted_Matrices/" + a_matrixHard) as MatrixContainer;

        m_matrixEasy.Load();
        m_matrixHard.Load();

        // The integer percent becomes a 0 to 1 blend factor, so 0 keeps the easy values and 100
        // gives the hard ones.
        CreateInterpolatedMatrix(m_matrixEasy, m_matrixHard, ((float)a_difficultyPercentage/100.0f));

        CreateSortedHashMap();
    }

    private void CreateSortedHashMap()
    {
        string hashMembers = "Hash: ";
        foreach (string r in m_currentMatrix.rows)
        {
            List<MoveWeightContainer> hashMapper = new List<MoveWeightContainer>();

            foreach (string c in m_currentMatrix.columns)
            {
                hashMapper.Add(new MoveWeightContainer(Utility.ParseStrToFloat(m_currentMatrix[r, c].ToString(), -1f), Utility.ParseEnum<eMoveType>(eMoveType.MAX, c)));
            }

            hashMapper = hashMapper.OrderByDescending(q => q.m_weight).ToList();

            // Dictionary.Add throws if two row labels parse to the same move type.
            m_hashMap.Add(Utility.ParseEnum<eMoveType>(eMoveType.MAX, r), hashMapper);
            hashMembers = hashMembers + Utility.ParseEnum<eMoveType>(eMoveType.MAX, r) + " | ";
        }
    }

    private void CreateInterpolatedMatrix(MatrixContainer a_easyMatrix, MatrixContainer a_hardMatrix, float a_lerpValue)
    {
        // The clone starts with the easy matrix's values and shape, and every cell is overwritten
        // below. Hard cells are read by the easy matrix's row and column labels.
        m_currentMatrix = (MatrixContainer)GameObject.Instantiate(a_easyMatrix);

        foreach(string r in m_currentMatrix.rows)
        {
            foreach (string c in m_currentMatrix.columns)
            {
                // int.Parse throws on text that is not a whole number, so both source matrices
                // must hold whole numbers, while the blended cells may be fractional.
                int easy = int.Parse(m_matrixEasy[r, c].ToString());
                int hard = int.Parse(a_hardMatrix[r, c].ToString());
                // Linear blend: easy 80 and hard 20 at 25 percent give 80 - 60 * 0.25 = 65.
                float interpolatedValue = easy - ((easy - hard) * a_lerpValue);
                m_currentMatrix[r,c] = (interpolatedValue);
            }
        }

    }

    private void PrintMatrix(MatrixContainer a_matrix)
    {
        Debug.Log("START");
        string rows = "Rows: ";
        string cols = "Cols: ";
        foreach (string r in a_matrix.rows)
        {
            rows = rows + r + " || ";

            string lstr = string.Empty;
            foreach (string c in a_matrix.columns)
            {
                cols = cols + c + " || ";
                lstr = lstr + a_matrix[r,c].ToString() + " || ";
            }

            Debug.Log(lstr);
        }
        Debug.Log(rows);
        Debug.Log(cols);
        Debug.Log("END");
    }

    public void PrintHashMap()
    {
        Debug.Log("PRINTING HASH MAP" + m_hashMap.Count);
        foreach (KeyValuePair<eMoveType, List<MoveWeightContainer>> q in m_hashMap)
        {
            Debug.Log(q.Key);
            foreach (MoveWeightContainer mv in q.Value)
            {
                Debug.Log(mv.m_moveClass.ToString() + " || " + mv.m_weight);
            }
        }
    }

    /// <summary>
    /// isUnblockable swaps the requested row for the UNBLOCKABLE row. A row key that is not in the
    /// table throws KeyNotFoundException.
    /// </summary>
    public eMoveType GetMoveByHash(eMoveType a_moveClass, bool isUnblockable=false)
    {
        if(isUnblockable)
        {
            a_moveClass = eMoveType.UNBLOCKABLE;
        }

        // Only weights at or above the AI's smartness index stay candidates, so a higher index
        // narrows the pick to heavier moves.
        List<MoveWeightContainer> availableMoves = m_hashMap[a_moveClass].Where(q => q.m_weight >= m_aiSystem.m_smartnessIndex).ToList();
        float totalWeight = 0;
        float currentWeight = 0;
        float randomWeight = 0;
        MoveWeightContainer moveToExecute = null;

        //All Available Moves has now become a list of what moves to pick from
        foreach (MoveWeightContainer wc in availableMoves)
        {
            totalWeight += wc.m_weight;
        }

        // Roulette draw: weights 50, 30 and 20 give a total of 100. A roll of 65 is past 50 but
        // within 50 + 30, so the second move is chosen.
        randomWeight = UnityEngine.Random.Range(0,totalWeight);
        currentWeight = 0;
        for(int i=0; i < availableMoves.Count; ++i)
        {
            if (randomWeight <= availableMoves[i].m_weight + currentWeight)
            {
                moveToExecute = availableMoves[i];
                break;
            }
            else
            {
                currentWeight += availableMoves[i].m_weight;
            }
        }
        
        // With no candidates the total is 0, the loop never runs and MAX is returned.
        if (moveToExecute != null)
        {
            return (moveToExecute.m_moveClass);
        }

        return eMoveType.MAX;
    }

    /// <summary>
    /// Sums the same filtered candidates that GetMoveByHash draws from.
    /// </summary>
    public float GetTotalWeightByHash(eMoveType a_moveClass)
    {
        float totalWeight = 0;
        List<MoveWeightContainer> availableMoves = m_hashMap[a_moveClass].Where(q => q.m_weight >= m_aiSystem.m_smartnessIndex).ToList();
        foreach (MoveWeightContainer wc in availableMoves)
        {
            totalWeight += wc.m_weight;
        }

        return totalWeight;
    }

    /// <summary>
    /// Share of candidate TAP and SWIPE weight that goes to BLOCK or DASH_BACKWARD. For example, a
    /// TAP total of 100 with BLOCK 20 and a SWIPE total of 100 with DASH_BACKWARD 30 give 50 / 200
    /// = 0.25.
    /// </summary>
    public float GetT2TBlockRate()
    {
        float totalWeight = 0;
        float totalBlockTapWeight = 0;
        List<MoveWeightContainer> availableMoves = m_hashMap[eMoveType.TAP].Where(q => q.m_weight >= m_aiSystem.m_smartnessIndex).ToList();
        foreach (MoveWeightContainer wc in availableMoves)
        {
            totalWeight += wc.m_weight;

            if(wc.m_moveClass == eMoveType.BLOCK || wc.m_moveClass == eMoveType.DASH_BACKWARD)
            {
                totalBlockTapWeight += wc.m_weight;
            }
        }

        List<MoveWeightContainer> availableMoves2 = m_hashMap[eMoveType.SWIPE].Where(q => q.m_weight >= m_aiSystem.m_smartnessIndex).ToList();
        foreach (MoveWeightContainer wc in availableMoves2)
        {
            totalWeight += wc.m_weight;

            if (wc.m_moveClass == eMoveType.BLOCK || wc.m_moveClass == eMoveType.DASH_BACKWARD)
            {
                totalBlockTapWeight += wc.m_weight;
            }
        }

        if(totalWeight <= 0)
        {
            return 0;
        }

        return (totalBlockTapWeight / totalWeight);
    }
}
