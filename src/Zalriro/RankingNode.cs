/*
 * Builds one ranking row under a parent object, with name, rank and score text grouped by
 * thousands, so 1234 shows as 1,234位.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro
{
	public class RankingNode : DynamicMenuNode
	{
		[SerializeField] private Text NameText = null;
		[SerializeField] private Text RankText = null;
        [SerializeField] private Text ScoreText = null;
        [SerializeField] private GameObject[] Crowns = null;
		[SerializeField] private Animator Animation = null;

		public static void create(GameObject parent, int score, int rank, string name, int myRank)
        {
            RankingNode node = DynamicMenuNode.create<RankingNode>(null, parent);


			node.NameText.text = name;
			node.RankText.text = rank.ToString("#,0位");
			node.ScoreText.text = score.ToString("#,0てん");

			// Crowns holds the first three places in order, so rank 1 lights element 0; the row
			// whose rank equals myRank plays the MyRanking animation.
			if(rank <= 3)
            {
                node.Crowns[rank - 1].SetActive(true);   
            }

			if (rank == myRank)
			{
				node.Animation.SetTrigger("MyRanking");
			}
        }
    }   
}
