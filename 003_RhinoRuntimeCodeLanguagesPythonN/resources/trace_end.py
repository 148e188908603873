# Runs in a script's scope after a traced run: removes what trace_begin.py defined.
__pynet_trace_sys__.settrace(None)
del __pynet_trace__
