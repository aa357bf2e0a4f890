/*
 * Raw tutorial chapter row: four text columns, parsed by TutorialChaptersRecord into enums, a
 * string and a flag.
 */
using System;

[Serializable]
public class TutorialChaptersRecordRaw : DataSheetRecordRaw
{
    public string nextchapter;
    public string firststep;
    public string scenetemplate;
    public string ondemand;
}
