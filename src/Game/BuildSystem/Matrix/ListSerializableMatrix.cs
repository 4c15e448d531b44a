/*
 * XML root wrapper that holds serializable grids both as a list and as an array.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Game.BuildSystem.Matrix
{
    [Serializable]
    [XmlRoot("ListSerializableMatrix")]
    public class ListSerializableMatrix
    {
        public List<SerializableMatrix> SerializableMatrix;
        public SerializableMatrix[] SerializableMatrix2;
    }
}
