/// <summary>
/// Clase que se usa para la serializacion y deserializacion de los datos del fichero de guardado de los Personajes (data/Characters.json)
/// </summary>
public class DataCharacter
{
	public readonly string name;
	
	public DataCharacter(string _name)
	{
		name = _name;
	}
}
