# Turns tracing off.
__pynet_trace_sys__.settrace(None)
