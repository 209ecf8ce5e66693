/*
 * Reads the CatFood count from the server result, unboxing it as long before narrowing it to int.
 */
using Velrono.Extensions;
using Velrono.Unity.Network;
using UnityEngine;

namespace Zalriro 
{
	public class BuyItemResponse : SuccessResponse
	{
		public BuyItemResponse (WWW www) : base(www)
		{
		  	CatFood = (int)(long)Result["CatFood"];
		}

        /** レスポンスのプロパティ群 */
        public int CatFood {get; set;}
	}
}
