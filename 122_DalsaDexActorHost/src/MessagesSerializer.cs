/*
 * Akka serializer that writes and reads messages with BinaryFormatter. The formatter's streaming
 * context carries the actor system, so ActorRef can convert actor references through it. With no
 * manifest, FromBinary ignores the type argument and relies on the type information inside the
 * formatter stream.
 */
using Akka.Configuration;
using Akka.Serialization;
using DalsaDex.Common.Messages;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace DalsaDex.ActorHost
{
    class MessagesSerializer : Serializer
    {
        BinaryFormatter _bf;

        public MessagesSerializer(Akka.Actor.ExtendedActorSystem system) : base(system)
        {
            _bf = new BinaryFormatter(null, new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.All, system));
        }
        public override int Identifier
        {
            // Akka picks the deserializer by this identifier, so every node exchanging these
            // messages must use the same value.
            get { return 100; }
        }

        public override bool IncludeManifest
        {
            get { return false; }
        }

        public override byte[] ToBinary(object obj)
        {
            byte[] messageBytes = null;
            using (var byteStream = new MemoryStream())
            {
                _bf.Serialize(byteStream, obj);
                messageBytes = byteStream.ToArray();
            }
            return messageBytes;
        }

        public override object FromBinary(byte[] bytes, Type type)
        {
            object message = null;
            using (var byteStream = new MemoryStream(bytes))
            {
                message = _bf.Deserialize(byteStream);
            }
            return message;
        }
    }
}
