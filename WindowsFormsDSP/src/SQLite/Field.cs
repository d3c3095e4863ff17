namespace WindowsFormsDSP.SQLite
{
    /// <summary>
    /// One column of a table: its name and its SQL type with constraints.
    /// </summary>
    public class Field
    {
        public string Name;
        public string Type;

        public Field(string name, string type)
        {
            Name = name;
            Type = type;
        }

        public override string ToString()
        {
            return Name + " " + Type;
        }
    }
}
