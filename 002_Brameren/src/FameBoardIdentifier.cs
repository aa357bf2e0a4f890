/*
 * Int16 ids for fame boards, valued 1 to 22 with no zero member, so default(FameBoardIdentifier)
 * names no board. Each label keeps a hyphen before the number that the member name drops; for
 * example, DefaultBoard7 is labelled "DefaultBoard-7".
 */
using System;
using IdentifierExtensions;

public enum FameBoardIdentifier : Int16
{
    [Identifier("DefaultBoard-1")]
    DefaultBoard1 =1,
    [Identifier("DefaultBoard-2")]
    DefaultBoard2 =2,
    [Identifier("DefaultBoard-3")]
    DefaultBoard3 =3,
    [Identifier("DefaultBoard-4")]
    DefaultBoard4 =4,
    [Identifier("DefaultBoard-5")]
    DefaultBoard5 =5,
    [Identifier("DefaultBoard-6")]
    DefaultBoard6 =6,
    [Identifier("DefaultBoard-7")]
    DefaultBoard7 =7,
    [Identifier("DefaultBoard-8")]
    DefaultBoard8 =8,
    [Identifier("DefaultBoard-9")]
    DefaultBoard9 =9,
    [Identifier("DefaultBoard-10")]
    DefaultBoard10 =10,
    [Identifier("DefaultBoard-11")]
    DefaultBoard11 =11,
    [Identifier("DefaultBoard-12")]
    DefaultBoard12 =12,
    [Identifier("DefaultBoard-13")]
    DefaultBoard13 =13,
    [Identifier("DefaultBoard-14")]
    DefaultBoard14 =14,
    [Identifier("DefaultBoard-15")]
    DefaultBoard15 =15,
    [Identifier("DefaultBoard-16")]
    DefaultBoard16 =16,
    [Identifier("DefaultBoard-17")]
    DefaultBoard17 =17,
    [Identifier("DefaultBoard-18")]
    DefaultBoard18 =18,
    [Identifier("DefaultBoard-19")]
    DefaultBoard19 =19,
    [Identifier("DefaultBoard-20")]
    DefaultBoard20 =20,
    [Identifier("DefaultBoard-21")]
    DefaultBoard21 =21,
    /// <summary>
    /// SomeOtherBoard1 continues the numbering at 22 straight after DefaultBoard21, while its label
    /// restarts at -1.
    /// </summary>
    [Identifier("SomeOtherBoard-1")]
    SomeOtherBoard1 =22,
}
