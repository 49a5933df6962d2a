/*
 * Returns the resource string stored under the given key.
 */
using System;

namespace ObsaDex.Jing.Engine {
	public interface IStringResourceFactory {
		string GetResourceString(String keyValue);
	}
}
