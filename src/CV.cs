using System;
using System.Collections.Generic;

[Serializable]
public class CV
{
    public List<PersonTrait> Traits = new List<PersonTrait>();

    /// <summary>
    /// The faction trait that would give the person away: a demon's own faction's, or for a human a
    /// random faction's, which a demon assistant may pin on them. It is listed in Traits only when
    /// the CV shows it.
    /// </summary>
    public PersonTrait DemonTrait;

    public override string ToString()
    {
        return string.Join(", ", Traits);
    }
}
