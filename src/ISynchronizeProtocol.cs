using System;


/// <summary>
/// Interface that should be implemented by all classes that Synchronize with other database/server
/// </summary>
public interface ISynchronizeProtocol {

	/// <summary>
    /// This method is used to retrive the data you stored at a particular path from the user's local database/cloud server.
	/// </summary>
	/// <param name="path">An unique identifier(Key) after concatenating folder structure, specifying the path where to get this data</param>
	/// <param name="type">Data type of the retrived object, must be serializable</param>
	/// <returns>Object type as generic object containing retrived data, which needs to be type cast based on requirement </returns>
	object GetObject(string path, Type type);

	/// <summary>
    /// Set the data to be saved into local storage/cloud
	/// </summary>
	/// <param name="obj">Object having data to be saved</param>
	/// <param name="path">An unique identifier(Key) after concatenating folder structure, specifying the path where to get this data</param>
	/// <param name="type">Data type of the retrived object, must be serializable</param>
	void SetObject(object obj, string path, Type type);
}
