/*
 * Parses JSON object text into a dictionary and runs it through SnakeToPascal; a top level that is
 * not an object fails the cast.
 */
using System.Collections.Generic;

namespace Velrono.Unity.Network {
	public static class JsonExtention {

		public static Dictionary<string, object> ToJson(this string text) {
			Dictionary<string, object> obj = (Dictionary<string, object>)MiniJSON.Json.Deserialize(text);

			return Velrono.Extensions.JsonExtenstions.SnakeToPascal(obj);
		}

	}


}
