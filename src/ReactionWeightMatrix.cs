/*
 * Chooses an AI move by weighted random pick. ConfigureDecisionMatrix loads an easy and a hard
 * weight table from Resources and blends them by the difficulty percentage into a copy. It then
 * turns each row into a list of move weights, sorted highest first and keyed by row. GetMoveByHash
 * draws from one row's list, so configuration must come before any pick. Configuring the same
 * instance twice throws, because Dictionary.Add rejects the row keys already present.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class ReactionWeightMatrix
{
    private MatrixContainer m_matrixEasy;
    private MatrixContainer m_matrixHard;

    /// <summary>
    /// A clone of the easy table that holds the blended weights, so the loaded asset itself is not
    /// overwritten.
    /// </summary>
    private MatrixContainer m_currentMatrix;

    private Dictionary<eAiCustEnum,List<MoveWeightContainer>> m_hashMap = new Dictionary<eAiCustEnum,List<MoveWeightContainer>>();
    private RalletecRandomAI m_aiSystem;

    public ReactionWeightMatrix()
    {
    }

    public void ConfigureDecisionMatrix(RalletecRandomAI a_aiSystem,string a_matrixEasy, string a_matrixHard,int a_difficultyPercentage)
    {
        m_aiSystem = a_aiSystem;

        m_matrixEasy = Resources.Load("04_AI_Configs/Weighted_Matrices/" + a_matrixEasy) as MatrixContainer;
        m_matrixHard = Resources.Load("04_AI_Configs/Weighted_Matrices/" + a_matrixHard) as MatrixContainer;

        m_matrixEasy.Load();
        m_matrixHard.Load();

        // The percentage becomes a blend factor from 0 to 1: 25 becomes 0.25.
        CreateInterpolatedMatrix(m_matrixEasy,m_matrixHard, (float)a_difficultyPercentage / 100f);

        CreateSortedHashMap();
    }

    private void CreateInterpolatedMatrix(MatrixContainer a_easyMatrix,MatrixContainer a_hardMatrix, float a_lerpValue)
    {
        m_currentMatrix = GameObject.Instantiate(a_easyMatrix) as MatrixContainer;

        int easy = 0;
        int hard = 0;

        foreach (var r in m_currentMatrix.rows)
        {
            foreach (var c in m_currentMatrix.columns)
            {
                // Source cells must hold integer text, or int.Parse throws FormatException.
                easy = int.Parse(m_matrixEasy[r, c].ToString());
                hard = int.Parse(a_hardMatrix[r, c].ToString());
                // Linear blend from easy toward hard: easy 80 and hard 20 at a factor of 0.25 give
                // 80 - 60 × 0.25 = 65.
                m_currentMatrix[r, c] = easy - (((float)easy - (float)hard) * a_lerpValue);
            }
        }
    }

    private void PrintMatrix(MatrixContainer a_matrix)
    {
        UnityEngine.Debug.Log("START");
        foreach (var r in a_matrix.rows)
        {
            string str = string.Empty;
            foreach (var c in a_matrix.columns)
            {
                str += a_matrix[r, c].ToString() + " || ";
            }

            UnityEngine.Debug.Log(str);
        }
        UnityEngine.Debug.Log("END");
    }

    private void CreateSortedHashMap()
    {
        foreach (var r in m_currentMatrix.rows)
        {
            List<MoveWeightContainer> weightContainers = new List<MoveWeightContainer>();

            foreach (var c in m_currentMatrix.columns)
            {
                // A cell that fails to parse gets the fallback -1, which the positive-weight
                // filter in GetMoveByHash later drops. Column names map to moves, with MAX as the
                // fallback.
                weightContainers.Add(new MoveWeightContainer(Utility.ParseStrToFloat(m_currentMatrix[r, c].ToString(), -1f), Utility.ParseEnum<eMoveType>(eMoveType.MAX,c)));                
            }
            
            
            weightContainers = weightContainers.OrderByDescending(q => q.m_weight).ToList();

            m_hashMap.Add(Utility.ParseEnum<eAiCustEnum>(eAiCustEnum.MAX,r),weightContainers);
        }
    }

    public eMoveType GetMoveByHash(eAiCustEnum a_moveClass)
    {
        // Throws KeyNotFoundException for a row that was never configured. Weights of zero or less
        // can never be chosen.
        List<MoveWeightContainer> weightedMoveContainers = m_hashMap[a_moveClass].Where(q => q.m_weight > 0).ToList();

        float cumulativeSum = 0f;
        float runningSum = 0f;
        float randomValue = 0f;
        MoveWeightContainer chosenMove = null;

        foreach (var m in weightedMoveContainers)
        {
            cumulativeSum += m.m_weight;
        }

        // Unity's float Range can return the sum itself, and the <= test below then still picks
        // the last move.
        randomValue = UnityEngine.Random.Range(0, cumulativeSum);

        //Get the weighted move, from random probability
        for (int i = 0; i < weightedMoveContainers.Count; i ++)
        {
            // Roulette pick over running totals: with weights 50, 30 and 20, a draw of 65 skips
            // the first (65 > 50) and takes the second (65 ≤ 80).
            if (randomValue <= (weightedMoveContainers[i].m_weight + runningSum))
            {
                chosenMove = weightedMoveContainers[i];
                break;
            }

            runningSum += weightedMoveContainers[i].m_weight;
        }
        //Return our found move
        if (chosenMove != null)
            return chosenMove.m_moveClass;

        // Reached when no weight is positive, because the sum is then 0 and the list to loop over
        // is empty.
        return eMoveType.MAX;
    }
}
