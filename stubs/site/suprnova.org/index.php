<html><frameset rows="*"><frame name='main' src='http://mirror1.example' border="0"></frameset></html>
