namespace MongoSqlBridge {
	// The bases of the part's component wrappers (their components stand in stubs/Components083) and the sinks
	// the wrappers are: nothing in the part asks them for a member.
	internal abstract class BinaryBridgeBase {
	}

	internal abstract class CollectionBridgeBase {
	}

	internal abstract class ContainerBridgeBase {
	}

	internal abstract class EventBridgeBase {
	}

	internal abstract class FieldBridgeBase {
	}

	internal abstract class RecordBridgeBase {
	}

	internal abstract class ScalarBridgeBase {
	}

	internal abstract class StreamBridgeBase {
	}

	internal abstract class ValueBridgeBase {
	}

	internal abstract class TranslatorBase {
	}

	/// <summary>The base of the schema component's wrapper.</summary>
	internal abstract class TTk {
	}

	/// <summary>The base of the text component's wrapper.</summary>
	internal abstract class TTL {
	}

	/// <summary>The base of the trace component's wrapper.</summary>
	internal abstract class TTB {
	}

	/// <summary>The base of the message component's wrapper: a message handed to it is refused.</summary>
	internal abstract class MessageBridgeBase {
		public void Consume(AM message) {
			throw new CoreException("The component library embedded in the provider is not in this build.");
		}
	}

	/// <summary>A message for the message component.</summary>
	internal sealed class AM {
	}

	internal interface IValueSink {
	}

	internal interface IEventSink {
	}

	internal interface IFieldSink {
	}

	internal interface IReportSink {
	}

	/// <summary>The events of the value component; nothing in the part listens to them.</summary>
	internal interface ShP {
		void L(int p0, string p1, int p2, string p3, string p4, string p5, int p6);
		void R(byte[] p0);
		void X(int p0, string p1);
	}
}
