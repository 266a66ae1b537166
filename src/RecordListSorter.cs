/*
 * Orders RecordTemplate objects by descending score for ArrayList.Sort; an element of any other
 * type makes the cast throw InvalidCastException.
 */
using System.Collections;
using UnityEngine;
using RR_INIReader;

public class RecordListSorter : IComparer
{
    int IComparer.Compare(object x, object y)
    {
        RecordTemplate a = (RecordTemplate)x;
        RecordTemplate b = (RecordTemplate)y;
        if (a.score > b.score) return -1;
        else if (a.score < b.score) return 1;
        else return 0;
    }
}
